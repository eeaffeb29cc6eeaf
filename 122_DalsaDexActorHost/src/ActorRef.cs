/*
 * Wraps an Akka actor reference behind the program's IActor interface. It forwards Tell and
 * Forward, and it turns Ask replies with a non-success status into exceptions. The wrapped
 * reference is its only serialized state. When the streaming context carries an ActorSystem, as
 * MessagesSerializer sets up, the reference is written as bytes by the system's serializer for
 * ActorIdentity; otherwise it is stored as an object.
 */
using System;
using System.Runtime.Serialization;
using Akka.Actor;
using Newtonsoft.Json;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Exceptions;
using DalsaDex.Common.Helpers;
using DalsaDex.Common.Messages;

namespace DalsaDex.ActorHost
{
    [Serializable]
    public class ActorRef : IActor, ISerializable, ICanTell
    {
        #region private props

        /// <summary>
        /// Marked with JsonProperty so the private reference is still written when the wrapper is
        /// serialized to JSON.
        /// </summary>
        [JsonProperty(Order = 0, PropertyName = "IActorRef")]
        private IActorRef IActorRef { get; set; }

        public int AskTimeOut { get; set; }

        #endregion

        #region properties

        public string PathStr
        {
            get
            {
                // An empty string stands for a wrapper that holds no reference, so callers
                // matching on the path need no null check.
                return IActorRef != null ? IActorRef.Path.ToString() : "";
            }
        }

        public IActorRef Self { get { return IActorRef; } }

        #endregion

        #region constructors

        public ActorRef(ActorRef actor)
        {
            IActorRef = actor.IActorRef;
        }

        public ActorRef()
        {
            AskTimeOut = SettingsHelper.ReadSettingInt("moldevhost:ActorAskTimeOutMilliseconds", 60000);
        }

        public ActorRef(IActorRef actorRef):this()
        {
            IActorRef = actorRef;
        }
        #endregion

        /// <summary>
        /// A null timeout falls back to AskTimeOut; for example, null with the default setting
        /// waits 60000 ms. A reply whose Status is not Success is thrown as a DalsaDexException
        /// that carries its error.
        /// </summary>
        public async System.Threading.Tasks.Task<TResult> Ask<TResult>(object message, int? timeout) where TResult : ResponseMessageBase
        {

                var result = await IActorRef.Ask<TResult>(message, TimeSpan.FromMilliseconds(timeout??AskTimeOut));
                if (result.Status != Common.Messages.Errors.ResultStatusEnum.Success)
                {
                    throw new DalsaDexException(result.Error.Message, result.Status, result.Error);
                }

                return result;
        
        }

        public void Tell(object message)
        {
            IActorRef.Tell(message);
        }

        public void Forward(object message)
        {
            IActorRef.Forward(message);
        }

        /// <summary>
        /// Must read the same key and form that GetObjectData wrote: bytes when the context holds
        /// an ActorSystem, the reference object otherwise.
        /// </summary>
        public ActorRef(SerializationInfo info, StreamingContext context)
        {

            var system = context.Context as ActorSystem;

            if (system != null)
            {
                var bytes = (byte[])info.GetValue("IActorRef", typeof(byte[]));

                IActorRef = (IActorRef)system.Serialization.FindSerializerForType(typeof(ActorIdentity)).FromBinary(bytes, typeof(IActorRef));
            }
            else
            {
                IActorRef = (IActorRef)info.GetValue("IActorRef", typeof(IActorRef));
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            var system = context.Context as ActorSystem;

            if (system != null)
            {
                var bytes = system.Serialization.FindSerializerForType(typeof(ActorIdentity)).ToBinary(IActorRef);
                info.AddValue("IActorRef", bytes, typeof(byte[]));
            }
            else
            {
                info.AddValue("IActorRef", IActorRef, typeof(IActorRef));
            }
        }

        public void Tell(object message, IActorRef sender)
        {
            IActorRef.Tell(message, sender);
        }

        public void Stop(IUntypedActorContext context)
        {
            context.Stop(IActorRef);
        }
    }
}
