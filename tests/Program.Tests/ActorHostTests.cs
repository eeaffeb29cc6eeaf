/*
 * Starts the actor host from a temporary app config and checks what the actors built through it
 * do. StartService writes HOCON that deploys the echo actor on its own, behind a two-instance
 * round-robin pool, and under the parent actor. It then resolves IActorService from a Windsor
 * container, which is how the echo actor's ActorHostEchoPrefix reaches its constructor. Tests look
 * actors up by deployment name and ask them, then shut the service down and delete the file in
 * finally. The serializer test builds a separate actor system of its own.
 */
using System;
using System.IO;
using Akka.Actor;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using DalsaDex.ActorHost;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Exceptions;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using Xunit;

namespace Program.Tests
{
    /// <summary>Text put in front of every echo; resolved from the Windsor container.</summary>
    public class ActorHostEchoPrefix
    {
        /// <summary>
        /// The asserts expect this text in front of the request text in every echo reply.
        /// </summary>
        public string Text = "echo:";
    }

    /// <summary>Answers a string request with the prefixed text; an empty string with an error.</summary>
    public class ActorHostEchoActor : ActorReceiveBase
    {
        public ActorHostEchoActor(IActorService actorService, ActorHostEchoPrefix prefix) : base(actorService)
        {
            // An empty Model gets an error response carrying "empty request"; any other text comes
            // back with the prefix in front, so "hello" becomes "echo:hello".
            Receive<RequestMessage<string>>(m => Sender.Tell(m.Model == ""
                ? new ResponseMessage<string>(ResultStatusEnum.Error, new ErrorInfo { Message = "empty request" })
                : new ResponseMessage<string>(prefix.Text + m.Model)));
        }
    }

    /// <summary>Hands string requests on to one child echo actor; answers an int request with its child count.</summary>
    public class ActorHostParentActor : ActorReceiveBase
    {
        public ActorHostParentActor(IActorService actorService) : base(actorService)
        {
            // Forward keeps the asker as sender, so the child's reply goes straight back to the
            // asker rather than through the parent.
            Receive<RequestMessage<string>>(m => GetChild<ActorHostEchoActor>("child").Forward(m));
            // Replies with how many echo children exist under this parent.
            Receive<RequestMessage<int>>(m => Sender.Tell(new ResponseMessage<int>(CountChild<ActorHostEchoActor>())));
        }
    }

    public class ActorHostTests
    {
        /// <summary>
        /// Milliseconds given to each Ask below.
        /// </summary>
        private const int AskTimeout = 10000;

        /// <summary>
        /// Writes a service config file whose HOCON deploys the echo actor (plain and behind a
        /// round-robin pool) and the parent actor, and starts an actor service on it through the
        /// host's Windsor installer.
        /// </summary>
        private static IActorService StartService(out string configFile)
        {
            // A fresh GUID per call keeps each test's config file apart from the others.
            configFile = Path.Combine(Path.GetTempPath(), "ActorHostTests-" + Guid.NewGuid() + ".config");
            File.WriteAllText(configFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""akka"" type=""Akka.Configuration.Hocon.AkkaConfigurationSection, Akka"" />
  </configSections>
  <appSettings>
    <add key=""moldevhost:ActorSystemName"" value=""ActorHostTests"" />
    <add key=""moldevhost:ActorAskTimeOutMilliseconds"" value=""5000"" />
  </appSettings>
  <akka>
    <hocon><![CDATA[
      akka.loglevel = WARNING
      akka.actor.deployment {
        /Echo { create-local = """ + typeof(ActorHostEchoActor).AssemblyQualifiedName + @""" }
        /EchoPool {
          create-local = """ + typeof(ActorHostEchoActor).AssemblyQualifiedName + @"""
          router = round-robin-pool
          nr-of-instances = 2
        }
        /Parent { create-local = """ + typeof(ActorHostParentActor).AssemblyQualifiedName + @""" }
      }
    ]]></hocon>
  </akka>
</configuration>");
            // Registering the prefix type lets Windsor fill the echo actor's second constructor
            // argument when the deployed actors are created.
            var container = new WindsorContainer().Install(new WindsorInstaller(
                c => c.Register(Component.For<ActorHostEchoPrefix>()), configFile, "ActorHostTests$4053"));
            return container.Resolve<IActorService>();
        }

        [Fact]
        public void ActorsFromHoconConfigAreResolvedThroughWindsorAndAnswerAsk()
        {
            var service = StartService(out var configFile);
            try
            {
                var echo = service.Get("Echo");
                Assert.Equal("echo:hello", echo.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "hello" }, AskTimeout).Result.Model);

                var pool = service.Get("EchoPool");
                // The pool routes by round-robin, so these two asks reach its two routees in turn;
                // both routees must therefore have been built with the prefix.
                Assert.Equal("echo:a", pool.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "a" }, AskTimeout).Result.Model);
                Assert.Equal("echo:b", pool.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "b" }, AskTimeout).Result.Model);

                // Ask turns the error response into a faulted task. Wait wraps that fault in
                // AggregateException, whose inner DalsaDexException carries the response's message
                // and status.
                var error = Assert.Throws<AggregateException>(() => echo.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "" }, AskTimeout).Wait());
                var dalsaDex = Assert.IsType<DalsaDexException>(error.InnerException);
                Assert.Equal("empty request", dalsaDex.Message);
                Assert.Equal(ResultStatusEnum.Error, dalsaDex.Status);
            }
            finally
            {
                // Runs even when an assert fails, so neither the actor system nor the config file
                // outlives the test.
                service.ShutDown();
                File.Delete(configFile);
            }
        }

        [Fact]
        public void GetChildCreatesTheChildOnceThroughDependencyInjection()
        {
            var service = StartService(out var configFile);
            try
            {
                var parent = service.Get("Parent");
                Assert.Equal("echo:x", parent.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "x" }, AskTimeout).Result.Model);
                Assert.Equal("echo:y", parent.Ask<ResponseMessage<string>>(new RequestMessage<string> { Model = "y" }, AskTimeout).Result.Model);
                // A count of 1 after two forwarded requests shows that GetChild reused the child
                // it made for the first request.
                Assert.Equal(1, parent.Ask<ResponseMessage<int>>(new RequestMessage<int>(), AskTimeout).Result.Model);
            }
            finally
            {
                service.ShutDown();
                File.Delete(configFile);
            }
        }

        [Fact]
        public void MessagesSerializerRoundTripsMessagesWithBinaryFormatter()
        {
            // A system apart from the host, with MessagesSerializer registered as "messages" and
            // bound to MessageBase.
            var system = ActorSystem.Create("MessagesSerializerTest", @"
                akka.loglevel = WARNING
                akka.actor.serializers.messages = ""DalsaDex.ActorHost.MessagesSerializer, DalsaDex.ActorHost""
                akka.actor.serialization-bindings { ""DalsaDex.Common.MessageBase, DalsaDex.Common"" = messages }");
            try
            {
                var serializer = system.Serialization.FindSerializerForType(typeof(RequestMessage<string>));
                // The serializer this binding picks for RequestMessage<string> is expected to
                // report identifier 100.
                Assert.Equal(100, serializer.Identifier);

                var bytes = serializer.ToBinary(new RequestMessage<string> { Model = "payload", Key = "k1" });
                // No type hint is passed, so the result's type must come from the bytes
                // themselves.
                var back = Assert.IsType<RequestMessage<string>>(serializer.FromBinary(bytes, null));
                Assert.Equal("payload", back.Model);
                Assert.Equal("k1", back.Key);
            }
            finally
            {
                // Waits up to ten seconds for termination, so the system does not outlive the
                // test.
                system.Terminate().Wait(TimeSpan.FromSeconds(10));
            }
        }
    }
}
