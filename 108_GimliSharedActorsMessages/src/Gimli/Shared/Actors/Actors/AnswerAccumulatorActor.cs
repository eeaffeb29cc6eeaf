using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using Gimli.Shared.Actors.Messages;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// Collects the answers to one published request and gives the asker of the start message one
    /// response, then stops. With AtLeastLocal the local actor's answer is the result; otherwise the
    /// first answer that is not Ok, else the local answer, else the last one. If the expected answers
    /// do not all come before the timer runs out, a NotOk response is the result (with AtLeastLocal,
    /// the local answer if it came).
    /// </summary>
    public class AnswerAccumulatorActor : GimliActorBase
    {
        private readonly List<GimliResponse> _responses = new List<GimliResponse>();
        private GimliResponse _localResponse;
        private IActorRef _requester;
        private DistributedRequestStartMessage _start;

        public AnswerAccumulatorActor(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
        {
            Receive<RequestMessage<DistributedRequestStartMessage>>(message =>
            {
                _requester = Sender;
                _start = message.Model;
                Context.SetReceiveTimeout(TimeSpan.FromSeconds(_start.SelfDistuctionTimerInSeconds));
                TryFinish();
            });
            Receive<GimliResponse>(message =>
            {
                if (Sender.Path.Address.HasLocalScope)
                {
                    _localResponse = message;
                }
                _responses.Add(message);
                TryFinish();
            });
            ReceiveTimeout(message => Finish());
        }

        private void TryFinish()
        {
            if (_requester != null && _responses.Count >= _start.TotalResponsesExpected)
            {
                Finish();
            }
        }

        private void Finish()
        {
            GimliResponse answer;
            if (_start.DesiredSuccessLevel == TellSuccessLevel.AtLeastLocal && _localResponse != null)
            {
                answer = _localResponse;
            }
            else if (_responses.Count < _start.TotalResponsesExpected || _responses.Count == 0)
            {
                answer = new GimliResponse(new ErrorInfo
                {
                    Message = string.Format("{0} of {1} answers received in {2} s.", _responses.Count, _start.TotalResponsesExpected, _start.SelfDistuctionTimerInSeconds)
                }, ResultStatusEnum.NotOk, Log);
            }
            else
            {
                answer = _responses.FirstOrDefault(r => r.ResponseStatus != ResultStatusEnum.Ok) ?? _localResponse ?? _responses.Last();
            }
            _requester.Tell(answer);
            Context.Stop(Self);
        }
    }
}
