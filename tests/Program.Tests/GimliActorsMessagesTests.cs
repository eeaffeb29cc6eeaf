/*
 * Tests the Gimli actor message layer: how requests are wrapped, how outbound document info is
 * built, how the starter config is read, and how the registration actor publishes. Two helper
 * actors drive the publish tests. The first turns RemoteRegistrationActor's handlers into plain
 * message replies. The second answers a published request or stays silent. Each actor test creates
 * its own ActorSystem and terminates it in finally, so no system outlives its test. The
 * configuration test writes a starter config next to the test binaries and deletes it again
 * whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Akka.Actor;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using Gimli.JsonObjects;
using Gimli.JsonObjects.Outbound;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Actors;
using Gimli.Shared.Actors.AppStarter;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.OperatingSystem;
using Gimli.Shared.Actors.Messages.Outbound;
using Xunit;

namespace Program.Tests
{
    /// <summary>Makes the protected registration and publishing of RemoteRegistrationActor reachable by messages.</summary>
    public class GimliTestRegistrationActor : RemoteRegistrationActor
    {
        /// <summary>
        /// Carries the arguments for one PublishToAll call. Local is the actor asked besides the
        /// subscribers, and null means no local actor. Timeout is in seconds, so Timeout = 1
        /// produces the "in 1 s." message the timeout test expects.
        /// </summary>
        public class Publish
        {
            public IActorRef Local;
            public TellSuccessLevel Level;
            public int Timeout;
        }

        public GimliTestRegistrationActor() : base(null, null)
        {
            // The handler's response is sent back unchanged, so the test's Ask<GimliResponse>
            // receives the registration result itself.
            Receive<RequestMessage<RemoteRegistrationMessage>>(m => Sender.Tell(HandleRemoteRegistrationRequest(m)));
            // Every Publish builds a new IsServiceRunningMessage request, and the result of
            // PublishToAll, success or error, goes back to whoever asked.
            Receive<Publish>(p => Sender.Tell(PublishToAll(p.Local, new IsServiceRunningMessage().CreateRequestMessage(), p.Level, p.Timeout)));
            // Any string works as a query. ToList replies with a copy of the subscriber set, so
            // later changes to the set do not alter a list already sent.
            Receive<string>(s => Sender.Tell(Subscribers.ToList()));
        }
    }

    /// <summary>A local handler that answers a published request, or stays silent.</summary>
    public class GimliTestLocalActor : ReceiveActor
    {
        public GimliTestLocalActor(bool answers)
        {
            Receive<RequestMessage<IsServiceRunningMessage>>(m =>
            {
                // A silent actor swallows the request, which is how a test forces PublishToAll to
                // wait out its timeout.
                if (answers)
                {
                    // ModuleInfo "local" lets the test tell that the publish answer came from this
                    // actor.
                    Sender.Tell(new ValidateDocumentResponseMessage { ModuleInfo = "local" });
                }
            });
        }
    }

    public class GimliActorsMessagesTests
    {
        /// <summary>
        /// Bounds every Ask, so a stuck actor fails the test instead of hanging the run.
        /// </summary>
        private static readonly TimeSpan AskTimeout = TimeSpan.FromSeconds(30);

        private static ActorSystem CreateSystem()
        {
            // The system name matches the path the publish test registers as unreachable, so that
            // address resolves inside this system to an actor that does not exist. Logging is off
            // to keep dead-letter output quiet.
            return ActorSystem.Create("GimliActorsMessagesTests", "akka.loglevel = OFF");
        }

        [Fact]
        public void CreateRequestMessageWrapsTheModelWithAFreshExecutionContext()
        {
            var drives = new GetPluggedInUsbDrivesResponseMessage { DriveLetters = new List<string> { "E:", "F:" } };

            // Wrapping the same model twice shows what is shared between requests and what is
            // created per call.
            var first = drives.CreateRequestMessage();
            var second = drives.CreateRequestMessage();

            // The request keeps a reference to the model rather than a copy, while each call gets
            // its own ExecutionContext.
            Assert.Same(drives, first.Model);
            Assert.IsType<ExecutionContext>(first.ExecutionContext);
            Assert.NotSame(first.ExecutionContext, second.ExecutionContext);
            Assert.True(first.Model.HasPluggedInDrives);
            // Two drive letters give CountDrives 2 and make HasPluggedInDrives true.
            // ResponseStatus is Ok without being set.
            Assert.Equal(2, first.Model.CountDrives);
            Assert.Equal(ResultStatusEnum.Ok, first.Model.ResponseStatus);
        }

        [Fact]
        public void OutboundDocumentInfoAddsEachExperimentAndPlateOnce()
        {
            var info = new DocumentUpdateInfo("Doc");
            // AddOrGetExperiment returns the existing experiment for a name already added, so this
            // id is visible through every later call with "Exp1".
            info.AddOrGetExperiment("Exp1").ExperimentId = "E1";
            var plate = info.AddOrGetExperiment("Exp1").AddOrGetPlate("Plate1");
            plate.ElementId = "P1";
            plate.IsSelected = true;
            // Asking again for the same plate must not add a second one, which Assert.Single below
            // checks.
            info.AddOrGetExperiment("Exp1").AddOrGetPlate("Plate1");
            var message = new OutboundDocumentInfoMessage { DocumentUpdateInfo = info };

            var experiment = Assert.Single(message.DocumentUpdateInfo.Experiments);
            Assert.Single(experiment.Plates);
            // With true, each plate follows its experiment, indented two spaces, with "selected"
            // appended when IsSelected is set. With false, only the experiment line appears.
            Assert.Equal(new[] { "Experiment: Exp1 (E1)", "  Plate: Plate1 (P1) selected" }, experiment.GetExperimentAndPlatesString(true));
            Assert.Equal(new[] { "Experiment: Exp1 (E1)" }, experiment.GetExperimentAndPlatesString(false));
        }

        [Fact]
        public void CentralActorConfigurationReadsTheActorServicesOfTheStarterConfig()
        {
            // CentralActorConfiguration looks for this file name in the base directory, so the
            // test writes it there first.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gimli.AppStarter.exe.config");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""startups"" type=""Gimli.Shared.Actors.AppStarter.StartupConfigurationHandler, Gimli.Shared.Actors.Messages"" />
  </configSections>
  <startups>
    <startup name=""CoreService"" startWithActor=""true"" actorName=""core"" actorPort=""8101"" actorClass=""Gimli.Core.CoreRoutingActor, Gimli.Core"" initAS=""true"" />
    <startup name=""Gui"" startWithActor=""false"" actorName=""Frontend"" actorPort=""8102"" actorClass=""FrontendActor"" />
    <startup name=""RemoteService"" startWithActor=""true"" actorName=""Remote"" actorPort=""8103"" actorClass=""RemoteRouter"" initAS=""false"" />
  </startups>
</configuration>");
            try
            {
                var configurations = CentralActorConfiguration.Instance.ServiceConfigurations;

                // The Gui startup has startWithActor false and is absent, leaving only the two
                // entries that start with an actor.
                Assert.Equal(new[] { ActorServiceKey.Core, ActorServiceKey.Remote }, configurations.Keys.OrderBy(k => k).ToArray());
                var core = configurations[ActorServiceKey.Core];
                Assert.Equal(8101, core.ServicePort);
                // SkipActorSystemInit is the inverse of initAS: initAS "true" gives false here,
                // and initAS "false" gives true for Remote.
                Assert.False(core.SkipActorSystemInit);
                Assert.True(configurations[ActorServiceKey.Remote].SkipActorSystemInit);
                // The connection string is built from actorName, host and port, plus the class
                // name from actorClass without its namespace and assembly.
                Assert.Equal("akka.tcp://core@host1:8101/user/CoreRoutingActor", RemoteRegistrationActor.GetRemoteServiceConnectionString(core, "host1"));
                // TopLevelRouter holds actorClass exactly as written.
                Assert.Equal("RemoteRouter", configurations[ActorServiceKey.Remote].TopLevelRouter);
            }
            finally
            {
                // The file is deleted in finally so a later test or run never reads it.
                File.Delete(file);
            }
        }

        [Fact]
        public void PublishToAllDropsUnreachableSubscribersAndAnswersWithTheLocalResponse()
        {
            var system = CreateSystem();
            try
            {
                var actor = system.ActorOf(Props.Create(() => new GimliTestRegistrationActor()));
                var local = system.ActorOf(Props.Create(() => new GimliTestLocalActor(true)));
                var unreachable = "akka://GimliActorsMessagesTests/user/nobody";
                // The unreachable address is registered twice, plus the local host name, to see
                // which connections end up stored.
                foreach (var connection in new[] { unreachable, unreachable, HelperMethods.GetLocalHostName() })
                {
                    var registered = actor.Ask<GimliResponse>(new RemoteRegistrationMessage { ConnectionString = connection }.CreateRequestMessage(), AskTimeout).Result;
                    // Every registration answers Ok, including the ones that are not stored.
                    Assert.Equal(ResultStatusEnum.Ok, registered.ResponseStatus);
                }
                // The duplicate is stored once and the local host name is not stored, leaving
                // exactly one subscriber.
                Assert.Equal(new[] { unreachable }, actor.Ask<List<string>>("subscribers", AskTimeout).Result);

                var answer = actor.Ask<GimliResponse>(new GimliTestRegistrationActor.Publish { Local = local, Level = TellSuccessLevel.All, Timeout = 5 }, AskTimeout).Result;

                // The unreachable subscriber cannot answer, so the reply is the local actor's
                // response.
                Assert.Equal("local", Assert.IsType<ValidateDocumentResponseMessage>(answer).ModuleInfo);
                // Publishing removes the subscriber that could not be reached.
                Assert.Empty(actor.Ask<List<string>>("subscribers", AskTimeout).Result);
            }
            finally
            {
                system.Terminate().Wait(TimeSpan.FromSeconds(10));
            }
        }

        [Fact]
        public void PublishToAllAnswersNotOkWithoutRouteesOrWhenTheAnswerTimesOut()
        {
            var system = CreateSystem();
            try
            {
                var actor = system.ActorOf(Props.Create(() => new GimliTestRegistrationActor()));
                var silent = system.ActorOf(Props.Create(() => new GimliTestLocalActor(false)));

                // With no subscribers and a null local actor, PublishToAll fails at once with
                // NotOk instead of waiting.
                var nobody = actor.Ask<GimliResponse>(new GimliTestRegistrationActor.Publish { Local = null, Level = TellSuccessLevel.All, Timeout = 1 }, AskTimeout).Result;
                Assert.Equal(ResultStatusEnum.NotOk, nobody.ResponseStatus);
                Assert.StartsWith("PublishToAll: No routees and no local actor", nobody.Error.Message);

                // AtLeastLocal with a silent local actor waits the full 1 s and then fails. The
                // one expected answer is the local actor's, hence "0 of 1".
                var timedOut = actor.Ask<GimliResponse>(new GimliTestRegistrationActor.Publish { Local = silent, Level = TellSuccessLevel.AtLeastLocal, Timeout = 1 }, AskTimeout).Result;
                Assert.Equal(ResultStatusEnum.NotOk, timedOut.ResponseStatus);
                Assert.Equal("0 of 1 answers received in 1 s.", timedOut.Error.Message);
            }
            finally
            {
                system.Terminate().Wait(TimeSpan.FromSeconds(10));
            }
        }
    }
}
