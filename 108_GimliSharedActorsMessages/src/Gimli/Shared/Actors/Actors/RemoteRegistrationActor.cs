using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.Event;
using Castle.Core.Internal;
using Gimli.JsonObjects;
using Gimli.Shared.Actors.Messages;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// This actor is a layer for forwarding messages to remote actorsystems with the parameter self-subscribe
    /// e.g. if the remote actor system wants to be informed about running actors on ours we forward a
    /// request to register for that.
    /// Derive from this actor to enable forwarding, (don't forget to call <see cref="HandleRemoteRegistrationRequest"/>).
    /// You can then use the method PublishToAll to route messages to all remote actors.
    /// </summary>
    public class RemoteRegistrationActor : GimliActorBase
    {
        // key is a connection-string: akka://hostname:port
        // We must retain one identical actorRef across several messages, otherwise Tasks who waited for an answer of
        // an actor won't get the results since they query for these actors again..
        private readonly Dictionary<string, IActorRef> mConnectionStore = new Dictionary<string, IActorRef>();
        /// <summary>
        /// Connection strings of remote systems that registered with us. PublishToAll uses this
        /// list directly when no routees are given, so unreachable entries are removed from it for
        /// good.
        /// </summary>
        protected List<string> Subscribers = new List<string>();

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="actorService">We need an actor-service for granting us other actors</param>
        /// <param name="systemState">Sytem-state tells us if we are initialized or if the whole system is</param>
        public RemoteRegistrationActor(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
        {
        }

        /// <summary>
        /// Handles requests of remote actorsystems, if they want to subscribe (will register as backlinks
        /// you can use to send your data to them (handle delivered data in local message handlers that 
        /// forward them to webservices etc.)
        /// You must derive from RemoteRegistrationActor and have your own method calling this one 
        /// when receiving a remote registration request.
        /// </summary>
        /// <param name="message">The message with the connection string</param>
        /// <returns>Successful response, also if remote tries to subscribe to a connection-string to ourselves</returns>
        protected virtual GimliResponse HandleRemoteRegistrationRequest(RequestMessage<RemoteRegistrationMessage> message)
        {
            // try to get the sender as subscriber, after the detection the remote will send us all known actors
            // and thus we will have a future-connection in place to use when sending
            if (message.Model.ConnectionString == HelperMethods.GetLocalHostName())
            {
                // nothing to do, they wanna subscribe to themselves
                return new GimliResponse();
            }
            else
            {
                // A repeated registration from the same connection string keeps the list free of
                // duplicates, so a message is never forwarded twice to one subscriber.
                if (!Subscribers.Contains(message.Model.ConnectionString))
                {
                    // avoid multiple subscriptions, if a re-register happens
                    Subscribers.Add(message.Model.ConnectionString);
                }
                // A registration is always answered with a plain response, whether it was added or
                // already known.
                return new GimliResponse();
            }
        }

        /// <summary>
        /// Publishes the given message to the forwarded-to destinations and as wanted also to it's local destination (or another
        /// defined in parameter localActor).
        /// This method is intended to return the first success/error/exception as the final response so the sender of the messages
        /// is able to check for processing-errors.
        /// </summary>
        /// <param name="localActor">Can be null for forward-only messages</param>
        /// <param name="message">The message to forward</param>
        /// <param name="desiredSuccessLevel">e.g. All or atLeastAsLocalSuccessful</param>
        /// <param name="timeout">The timeout after the receipt of the first answer we will distruct the finishing-listener-actor</param>
        /// <param name="routees"></param>
        /// <returns>The answer we consider as successful, if the successlevel==All, the answer from the
        /// local actor,or the first error response otherwise, the first error that occured at remote instances
        /// or the first exception, if no error happened an exception is returned or the last response</returns>
        protected GimliResponse PublishToAll(ICanTell localActor, RequestMessageBase message,
            TellSuccessLevel desiredSuccessLevel, int timeout, List<string> routees = null)
        {
            // this is the list of remote actors we send the message to, it will shrink if remotes are not reachable
            List<string> toBeRoutedTo = routees ?? Subscribers;
            // The parameters are checked twice, once before and once after the reachability pass.
            // Dropping unreachable routees can leave nothing to send to when there is no local
            // actor.
            GimliResponse errorResponse;
            if (CheckParameters(localActor, message, toBeRoutedTo, out errorResponse)) return errorResponse;

            // ToList iterates over a copy so entries can be removed from toBeRoutedTo inside the
            // loop. When routees is null, this removal also shrinks Subscribers itself.
            foreach (var connectionInToList in toBeRoutedTo.ToList())
            {
                // remote-register (means direct-connect!) subscribers
                var refToBeRoutedTo = GetRemoteActorRef(connectionInToList, 2);
                // A subscriber that does not answer within two resolve-and-check attempts is
                // dropped. It must register again to receive messages.
                if (refToBeRoutedTo == null)
                {
                    Log.Info("Remove subscriber: " + connectionInToList);
                    toBeRoutedTo.Remove(connectionInToList);
                }
            }
            if (CheckParameters(localActor, message, toBeRoutedTo, out errorResponse)) return errorResponse;
            // 7. Collect the answers via an actor in this sytem in a list and give this list to the own answeraccumulator-actor in this system
            // in the hop before builing up an answeractor-chain seems not to be good.
            // since we want to know if ALL actors eventually deliver the correct data.
            var guid = Guid.NewGuid();
            // A fresh accumulator is created for every call, named by a new Guid, so concurrent
            // publishes never share one collector.
            var answerAccumulator =
                Context.ActorOf(
                    Props.Create<AnswerAccumulatorActor>(() => new AnswerAccumulatorActor(ActorService, SystemState), null), guid.ToString());

            // The expected count is the remote routees plus one if a local actor exists. For
            // example, 3 reachable subscribers and a local actor give 4 expected responses.
            var finishMessage =
                new DistributedRequestStartMessage()
                {
                    DesiredSuccessLevel = desiredSuccessLevel,
                    TotalResponsesExpected = toBeRoutedTo.Count + (localActor == null?0:1),
                    SelfDistuctionTimerInSeconds = timeout
                }.
                    CreateRequestMessage();
            // Important: Give the activation message at first to the accumulator-actor so he can
            // tell the actor that handles the routing that this request is not related to others
            // but an whole. 
            var done = answerAccumulator.Ask<GimliResponse>(finishMessage);
            // since Tell is also used in Ask, this must be put after requesting the AnswerAccumulatorActor
            // because this sends an Uninitialize-message that would cause an Errorresponse!
            localActor?.Tell(message, answerAccumulator);
            // we could also give 'Context.Sender' instead of answerAccumulator..
            // but the problem then is that we would directly send to the sender and the accumulator
            // would not be injected in between..(the last hop is important, since it must be one to be 
            // recognized by the DistributedRoutedRequestStarter or be a DistributedFinishMessage at it's end!)

            foreach (var destSubscriber in toBeRoutedTo)
            {
                // The message is forwarded with the accumulator as sender, so every remote answer
                // goes to the accumulator rather than to this actor. A failed forward only logs an
                // error and returns false, and that result is ignored here.
                ForwardToCertain(message, destSubscriber, answerAccumulator);
            }
            // This blocks the actor thread until the accumulator answers. The Ask has no explicit
            // timeout here.
            done.Wait();
            return done.Result;
        }

        /// <summary>
        /// Returns true and an error response only when there is neither a routee nor a local
        /// actor. In every other case errorResponse is null.
        /// </summary>
        private bool CheckParameters(ICanTell localActor, RequestMessageBase message, List<string> toBeRoutedTo,
            out GimliResponse errorResponse)
        {
            if (toBeRoutedTo.Count < 1 && localActor == null)
            {
                errorResponse =
                new GimliResponse(new ErrorInfo()
                {
                    Message = string.Format("PublishToAll: No routees and no local actor for message: {0} in {1}.", message, GetType().Name)
                },
                ResultStatusEnum.NotOk, Log);
                return true;
            }
            errorResponse = null;
            return false;
        }

        /// <summary>
        /// Asks the remote service if it available. The message returns if it IS available, thus the ResponseStatus OK
        /// means it is running..
        /// </summary>
        /// <param name="hostname">Use a hostname like: jfskafs(d)jkafasd prepended with akka.tcp://hostname@ and then
        /// we will contact the full-path written of this actor on the remote site</param>
        /// <param name="timeoutInMs"></param>
        /// <param name="resolvedActor">We have an actor-object</param>
        /// <returns></returns>
        protected GimliResponse AskServiceRunning(string hostname, int timeoutInMs, IActorRef resolvedActor = null)
        {
            // The check runs through GetGuaranteedAnswer. Any exception or timeout is turned into
            // a NotOk response instead of reaching the caller.
            var result = GetGuaranteedAnswer<IsServiceRunningMessage>(m =>
            {
                // A non-empty hostname takes precedence. Otherwise the path of the resolved actor
                // is used, and only for the log message.
                string connectionString = string.IsNullOrEmpty(hostname) ? resolvedActor?.Path.ToString() : hostname;
                Func<Exception, GimliResponse> okReturner = e =>
                    new GimliResponse(
                        new ErrorInfo()
                        {
                            Message = string.Format(
                                "AskServiceRunning: No remote actor was returned as identity in {0} and remote: {1} in {2} ms. Exception: {3}",
                                    GetType().Name, connectionString, timeoutInMs, e)
                        }, ResultStatusEnum.NotOk, Log);
                // One actor might be unintialized but that is no proof that the service is not running,
                // hence we must ask en more defined IsServiceInitializedMessage that is answered by the ServiceLevelController
                // That includes the task to ask for ALL registrations, since they must be initialized ALL!
                Task<GimliResponse> okTask;
                // Without a resolved actor, an ActorSelection is asked. The hostname must then be
                // a full actor path, not just a host.
                if (resolvedActor == null)
                {
                    var actor = Context.ActorSelection(connectionString);
                    okTask = actor.Ask<GimliResponse>(new IsServiceInitializedMessage().CreateRequestMessage(), TimeSpan.FromMilliseconds(timeoutInMs));
                }
                else
                {
                    okTask = resolvedActor.Ask<GimliResponse>(new IsServiceInitializedMessage().CreateRequestMessage(), TimeSpan.FromMilliseconds(timeoutInMs));
                }

                GimliResponse isAvailable;
                try
                {
                    // A timeout or an unreachable remote surfaces here as an exception from Wait
                    // and is mapped to NotOk.
                    okTask.Wait();
                }
                catch (Exception e) // Sometimes a NDP (NetworkDisapperedException occurs). Prevent TaskCanceledExceptions when actor is not reachable...)
                {
                    isAvailable = okReturner(e);
                    return isAvailable;
                }
                // Only an Ok status counts as running. Any other status becomes NotOk, with no
                // exception text.
                isAvailable = okTask.Result.ResponseStatus == ResultStatusEnum.Ok ? new GimliResponse() : okReturner(null);
                return isAvailable;
            }, null);
            return result;


        }

        /// <summary>
        /// Forwards the message to the certain actor and provides the original sender.
        /// Helpful if you resolve a service in a service and want to
        /// send an answer directly from the service to the original sender instead of
        /// multiple waypoints.
        /// </summary>
        /// <param name="message">The message you react to in OnReceive</param>
        /// <param name="host">The host in the way akka://serviceXY@10.1.2.3:1212/user/actor1 etc.</param>
        /// <param name="sender">The original actorref</param>
        /// <returns>Success of sending</returns>
        protected bool ForwardToCertain(object message, string host, IActorRef sender)
        {
            try
            {
                // Up to 5 resolve-and-check attempts are made. Each one can block for about 1.6 s
                // to resolve plus up to 1.5 s for the running check.
                var resolvedActor = GetRemoteActorRef(host, 5);
                if (resolvedActor == null)
                {
                    Log.Error(string.Format(@"No remote actor returned in {0} for message {1} and host {2}.", GetType().Name,
                        message.GetType(), host));
                    return false;
                }
                // Telling with the original sender lets the remote answer go straight to that
                // sender.
                resolvedActor.Tell(message, sender);
                return true;
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Remote forwarding failed in {0} for message {1} and host {2} {3}", GetType().Name,
                    message.GetType(), host, e));
                return false;
            }
        }

        /// <summary>
        /// Gets an actor on a remote actor-system, if not found in the cache, it will be resolved
        /// </summary>
        /// <param name="connectionString">e.g. akka://serviceXY@10.21.23.24:12344/user/actor1 etc.</param>
        /// <param name="numberOfRetries">Numeric retry action in case the connection is not registered right away</param>
        /// <returns></returns>
        protected virtual IActorRef GetRemoteActorRef(string connectionString, int numberOfRetries)
        {
            // Each attempt uses the cached ref if there is one, otherwise it resolves again. A ref
            // that fails is evicted, so the next attempt re-resolves it.
            for (int i = 0;i < numberOfRetries;i++)
            {
                // we give the remote a chance to be always running, if not return null
                IActorRef resolvedActor = mConnectionStore.ContainsKey(connectionString) ? mConnectionStore[connectionString] : ResolveRemoteActor(connectionString);
                if (resolvedActor == null)
                {
                    // remove from store
                    RemoveActorFromDictionary(connectionString);
                    continue;
                }
                // The reference alone is not proof of life. The remote must answer
                // IsServiceInitialized with Ok within 1500 ms.
                bool success = AskServiceRunning(null, 1500, resolvedActor).ResponseStatus == ResultStatusEnum.Ok;
                if (success)
                {
                    return resolvedActor;
                }
                else
                {
                    // A stale cached ref is removed so that the next iteration or call resolves it
                    // afresh.
                    RemoveActorFromDictionary(connectionString);
                }
            }
            return null;
        }

        /// <summary>
        /// Removes .a certain key from mConnectionStore
        /// </summary>
        /// <param name="connectionString"></param>
        private void RemoveActorFromDictionary(string connectionString)
        {
            if (mConnectionStore.ContainsKey(connectionString))
            {
                mConnectionStore.Remove(connectionString);
            }
        }

        /// <summary>
        /// resolves the actor with path information.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private IActorRef ResolveRemoteActor(string connectionString)
        {
            IActorRef actorRef = null;
            try
            {
                var selectedActor = Context.ActorSelection(connectionString);
                // ResolveOne is given 1500 ms and Wait allows 1600 ms, so the resolve's own
                // timeout fires before Wait gives up. A failed resolve then throws, is logged, and
                // null is returned.
                var answerTask = selectedActor.ResolveOne(TimeSpan.FromMilliseconds(1500));
                // We wait for the iniy, it's at last called quite often
                // if we don't wait, the return is quite often null (first call) and we flood the log with erorr messages.
                answerTask.Wait(1600);
                actorRef = answerTask.Result;
                // Only successful resolutions are cached, keyed by the exact connection string.
                if (actorRef != null) mConnectionStore[connectionString] = actorRef;
            }
            catch (Exception e)
            {
                Log.Error($"Error resolving {connectionString}: " + e);
            }
            return actorRef;
        }

        /// <summary>
        /// Asks a certain remote actorsystem and returns the result, if resolving of the remote actor
        /// somehow fails we return an error as the answer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toConnect"></param>
        /// <param name="message"></param>
        /// <param name="resolveTimeoutSec"></param>
        /// <param name="askTimeoutSec"></param>
        /// <exception cref="Exception">If inner waiting for the task result fails!</exception>
        /// <returns>Err objects ONLY. If success you have to check!</returns>
        protected GimliResponse AskCertainRemote<T>(string toConnect, RequestMessageBase message, int resolveTimeoutSec, int askTimeoutSec)
            where T : GimliResponse
        {
            var done = GetGuaranteedAnswer<RequestMessageBase>(m =>
            {
                // The resolveTimeoutSec value is passed on as the number of retries, not as
                // seconds.
                var actor = GetRemoteActorRef(toConnect, resolveTimeoutSec);
                if (actor == null)
                    return new GimliResponse(
                        new ErrorInfo()
                        {
                            Details = "Resolving failed. No actor"
                        },
                        ResultStatusEnum.NotOk, Log);
                // The ask timeout is in seconds, unlike the millisecond timeouts used elsewhere.
                var answerTask = actor.Ask<T>(m, TimeSpan.FromSeconds(askTimeoutSec));
                answerTask.Wait();
                return answerTask.IsFaulted
                    ? new GimliResponse(
                        new ErrorInfo()
                        {
                            Details = string.Format("Resolving failed with {0}", answerTask.Exception?.ToString())
                        },
                        ResultStatusEnum.NotOk, Log)
                    : answerTask.Result;
            }, message);
            return done;
        }

        public static string GetRemoteServiceConnectionString(ServiceConfiguration config, string machine)
        {
            return $"akka.tcp://{config.ServiceName}@{machine}:{config.ServicePort}/user/{config.TopLevelRouter}";
        }
    }
}
