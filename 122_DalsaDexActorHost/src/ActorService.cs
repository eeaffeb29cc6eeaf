/*
 * Owns the process's Akka actor system and a cache of actor handles keyed by name. The constructor
 * reads HOCON from the app config or a named config file, applies a port override taken from the
 * service name, and starts the system. It then sets up Windsor as the dependency resolver, creates
 * each deployment entry marked create-local, and starts an InfoActor that is handed this service.
 * Afterwards, Get resolves local or remote actors by name through Identify requests and caches
 * successes. Create and CreateActor spawn actors with an optional router taken from the deployment
 * settings, and the path methods let callers drop cached handles for a remote node.
 */
using Akka.Actor;
using Akka.Configuration;
using Akka.Configuration.Hocon;
using Akka.DI.CastleWindsor;
using Akka.DI.Core;
using Akka.Routing;
using Castle.Windsor;
using DalsaDex.ActorHost.InternalActors;
using DalsaDex.ActorHost.InternalInterfaces;
using DalsaDex.ActorHost.InternalMessages;
using DalsaDex.Common.Actor.Messages;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Exceptions;
using DalsaDex.Common.Helpers;
using DalsaDex.Common.Logger;
using DalsaDex.Common.Messages;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;


namespace DalsaDex.ActorHost
{
    public class ActorService : IActorService, IActorServiceInternal
    {

        /// <summary>
        /// Cache of handles keyed by actor name; a null value marks a name passed to Register, not
        /// a live actor. Reads check it without the lock, and writers check again under _syncObj.
        /// </summary>
        private readonly ConcurrentDictionary<string, IActor> _actorRefs = new ConcurrentDictionary<string, IActor>();

        private ActorSystem _actorSystem;

        private readonly IWindsorContainer _container;

        private readonly object _syncObj = new object();
        private readonly object _getLocker = new object();

        private AkkaConfigurationSection _akkaConfigurationSection;

        private readonly string _actorServiceConfigFileName;

        private WindsorDependencyResolver _resolver;

        private IActorRef _infoActor;

        private readonly string _serviceName;


        /// <summary>
        /// Milliseconds each Identify lookup may wait; the constructor replaces it from
        /// configuration.
        /// </summary>
        private int _actorAskTimeOut = 60000;
        private HashSet<string> _whiteListedRemotePaths = new HashSet<string>();

        public ActorService(IWindsorContainer container, string actorServiceConfigFileName, string serviceName)
        {
            _container = container;
            _actorServiceConfigFileName = actorServiceConfigFileName;
            _serviceName = serviceName;

            // With no config file name, the settings and the akka section come from the process
            // configuration. Otherwise both are read from the named file, and a timeout that fails
            // to parse keeps 60000.
            if ( String.IsNullOrWhiteSpace(_actorServiceConfigFileName))
            {
                _actorAskTimeOut = SettingsHelper.ReadSettingInt("moldevhost:ActorAskTimeOutMilliseconds", 60000);
                _akkaConfigurationSection = (AkkaConfigurationSection)ConfigurationManager.GetSection("akka");
                var masterConfig = ConfigurationFactory.ParseString(_akkaConfigurationSection.Hocon.Content);
                var portFromConfig = masterConfig.GetString("akka.remote.helios.tcp.port");
                // Text after the first '$' in the service name becomes the remoting port. For
                // example, "Orders$4055" gives akka.remote.helios.tcp.port = 4055, layered over
                // the parsed config so all other settings stay as they are.
                var index = _serviceName.IndexOf('$');
                if (index >= 0)
                {
                    var overrides = ConfigurationFactory.ParseString(
                        $"akka.remote.helios.tcp.port = {_serviceName.Substring(index + 1)}");
                    masterConfig = overrides.WithFallback(masterConfig);
                    var newPortFromConfig = masterConfig.GetString("akka.remote.helios.tcp.port");

                }

                _actorSystem = ActorSystem.Create(SettingsHelper.ReadSetting("moldevhost:ActorSystemName"), masterConfig);
            }
            else
            {
                var timeOutStr = SettingsHelper.ReadSetting(_actorServiceConfigFileName, "moldevhost:ActorAskTimeOutMilliseconds");
                int parsedTimeOut;

                if (int.TryParse(timeOutStr, out parsedTimeOut))
                {
                    _actorAskTimeOut = parsedTimeOut;
                }
                _akkaConfigurationSection =
                    (AkkaConfigurationSection)SettingsHelper.GetSection(_actorServiceConfigFileName, "akka");
                var masterConfig = ConfigurationFactory.ParseString(_akkaConfigurationSection.Hocon.Content);
                var index = _serviceName.IndexOf('$');
                if (index >= 0)
                {
                    var overrides = ConfigurationFactory.ParseString(
                        $"akka.remote.helios.tcp.port = {_serviceName.Substring(index + 1)}");
                    masterConfig = overrides.WithFallback(masterConfig);
                    var newPortFromConfig = masterConfig.GetString("akka.remote.helios.tcp.port");
                }
                _actorSystem = ActorSystem.Create(SettingsHelper.ReadSetting(_actorServiceConfigFileName, "moldevhost:ActorSystemName"), masterConfig);
            }
            // Created before CreateActors, whose DI().Props calls build actors from the Windsor
            // container through this resolver.
            _resolver = new WindsorDependencyResolver(_container, _actorSystem);

            // Passing false registers each create-local type in Windsor as it is spawned.
            CreateActors(false);

            _infoActor = _actorSystem.ActorOf(Props.Create(typeof(InfoActor), this), typeof(InfoActor).Name);
        }

        public IActor Get<TActor>() where TActor : class
        {
            var name = typeof(TActor).Name;
            return Get(name);
        }

        /// <summary>
        /// A name not yet cached blocks the caller for up to _actorAskTimeOut while an Identify
        /// request travels to the actor. A name cached as null by Register returns null at once.
        /// </summary>
        public Common.Akka.Interfaces.IActor Get(string name)
        {
            if (_actorRefs.ContainsKey(name))
            {
                return _actorRefs[name];
            }
            var deploymentConfig = GetConfig(name);

            // A deployment entry without a remote setting leaves this null, which yields the local
            // path "/user/name".
            var actorRemotePath = GetConfigString(deploymentConfig, "remote");

            lock (_syncObj)
            {
                if (_actorRefs.ContainsKey(name))
                {
                    return _actorRefs[name];
                }

                // For example, remote R and name "Orders" give "R/user/Orders".
                var fullActorPath = string.Format("{0}/user/{1}", (actorRemotePath ?? string.Empty), name);

                var remoteActorSelection = _actorSystem.ActorSelection(fullActorPath);

                IActorRef actor = null;

                try
                {

                    // Blocking on Result turns a timeout or an unreachable node into an exception,
                    // which is caught below and logged and leaves actor null. An Identify answered
                    // with no actor also leaves Subject null.
                    actor = remoteActorSelection.Ask<ActorIdentity>(new Identify(Guid.NewGuid()), TimeSpan.FromMilliseconds(_actorAskTimeOut)).Result.Subject;
                }
                catch (Exception ae)
                {
                    Console.WriteLine(fullActorPath + " : " + ae.Message + (ae.InnerException != null?" "+ae.InnerException.Message:""));
                }


                if (actor == null)
                {
                    Console.WriteLine(fullActorPath + " : actor == null");
                    // Failures are not cached, so the next Get for this name tries the lookup
                    // again.
                    return null;
                }
                Console.WriteLine(fullActorPath + " : actor OK");
                _actorRefs[name] = new ActorRef(actor);
            }

            return _actorRefs[name];
        }

        /// <summary>
        /// Same Identify lookup as Get, but against a base path given by the caller and without
        /// touching the cache, so every call pays the full round trip.
        /// </summary>
        private IActorRef GetRef(string name, string path)
        {

            var fullActorPath = string.Format("{0}/user/{1}", path, name);

            var remoteActorSelection = _actorSystem.ActorSelection(fullActorPath);
            IActorRef actor = null;

            try
            {

                actor = remoteActorSelection.Ask<ActorIdentity>(new Identify(Guid.NewGuid()), TimeSpan.FromMilliseconds(_actorAskTimeOut)).Result.Subject;
            }
            catch (Exception ae)
            {
                Console.WriteLine(fullActorPath + " : " + ae.Message + (ae.InnerException != null ? " " + ae.InnerException.Message : ""));
            }


            if (actor == null)
            {
                Console.WriteLine(fullActorPath + " : actor == null");
                return null;
            }
            Console.WriteLine(fullActorPath + " : actor OK");
            
            return actor;

        }
        public Common.Akka.Interfaces.IActor Get(string name, string path)
        {
            var actorRef = GetRef(name, path);
            return actorRef == null ? null : new ActorRef(actorRef);
        }

        /// <summary>
        /// Explicit implementation for internal callers that need the raw Akka reference; the
        /// type's short name serves as the actor name.
        /// </summary>
        IActorRef IActorServiceInternal.Get<TActor>(string path)
        {
            return GetRef(typeof(TActor).Name, path);
        }

        /// <summary>
        /// Only registers the type in Windsor as a transient component named after the type and
        /// marks the name in the cache; no actor is started here.
        /// </summary>
        public void Register<TActor>() where TActor : class
        {
            var name = typeof(TActor).Name;

            if (_actorRefs.ContainsKey(name))
            {
                return;
            }
            lock (_syncObj)
            {
                if (_actorRefs.ContainsKey(name))
                {
                    return;
                }

                _container.Register(
                    Castle.MicroKernel.Registration.Component.For(typeof(TActor)).Named(name).LifeStyle.Transient);
                _actorRefs[name] = null;
            }
        }

        /// <summary>
        /// Unlike CreateActor, this neither checks nor fills the cache, and it registers TActor in
        /// Windsor on every call. The Akka name must still be unused under /user.
        /// </summary>
        public Common.Akka.Interfaces.IActor Create<TActor>(string name) where TActor : class
        {
            var deploymentConfig = GetConfig(name);
            var actorRemotePath = GetConfigString(deploymentConfig, "remote");

            var fullActorPath = string.Format("{0}/user/{1}", (actorRemotePath ?? string.Empty), name);

            _container.Register(Castle.MicroKernel.Registration.Component.For<TActor>().Named(name).LifeStyle.Transient);

            string router = GetConfigString(deploymentConfig, "router");

            Props props = null;

            // The router comes from the actor's deployment entry. A consistent-hashing pool routes
            // by message Key via HashMapping, a round-robin pool takes its settings from the same
            // entry, and anything else gives a single actor.
            if (router == "consistent-hashing-pool")
            {
                props = _actorSystem.DI().Props(typeof(TActor)).WithRouter(
                            new ConsistentHashingPool(deploymentConfig).WithHashMapping(m =>
                            {
                                return HashMapping(m);
                            }));
            }
            else if (router == "round-robin-pool")
            {
                var roundRobinPool = new RoundRobinPool(deploymentConfig);

                props = _actorSystem.DI().Props(typeof(TActor)).WithRouter(roundRobinPool);

            }
            else
            {
                props = _actorSystem.DI().Props(typeof(TActor));
            }

            var actorRef = _actorSystem.ActorOf(props, name);

            return new ActorRef(actorRef);
        }

        /// <summary>
        /// Blocks until the actor system has fully terminated.
        /// </summary>
        public void ShutDown()
        {
            _actorSystem.Terminate();
            _actorSystem.WhenTerminated.Wait();
        }

        /// <summary>
        /// Walks every entry under akka.actor.deployment. A key such as "/Orders" loses its first
        /// character to give the name "Orders", and an entry with create-local names, as a type
        /// string, the class spawned for it.
        /// </summary>
        private void CreateActors(bool restart)
        {
            foreach (var root in GetConfig().Root.Values)
            {
                foreach (var item in ((HoconObject)root).Items)
                {
                    var key = item.Key.Substring(1);
                    foreach (var value in item.Value.Values)
                    {
                        var createLocal = ((HoconObject)value).GetKey("create-local");
                        if (createLocal != null)
                        {
                            var actorType = Type.GetType(createLocal.GetString());
                            CreateActor(key, actorType, restart);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached handle if the name is already known; otherwise it spawns the actor
        /// under the lock and caches the new reference. When restart is true, the Windsor
        /// registration is skipped for names registered by an earlier pass.
        /// </summary>
        private Common.Akka.Interfaces.IActor CreateActor(string name, Type actorType, bool restart)
        {
            if (_actorRefs.ContainsKey(name))
            {
                return _actorRefs[name];
            }

            IActorRef actor;
            lock (_syncObj)
            {
                if (_actorRefs.ContainsKey(name))
                {
                    return _actorRefs[name];
                }

                var deploymentConfig = GetConfig(name);
                var actorRemotePath = GetConfigString(deploymentConfig, "remote");

                var fullActorPath = string.Format("{0}/user/{1}", (actorRemotePath ?? string.Empty), name);

                if (! restart)
                {
                    _container.Register(Castle.MicroKernel.Registration.Component.For(actorType).Named(name).LifeStyle.Transient);

                }
                string router = GetConfigString(deploymentConfig, "router");

                Props props = null;

                if (router == "consistent-hashing-pool")
                {
                    props = _actorSystem.DI().Props(actorType).WithRouter(new ConsistentHashingPool(deploymentConfig).WithHashMapping(m =>
                    {
                        return HashMapping(m);
                    }));
                }
                else if (router == "round-robin-pool")
                {
                    var roundRobinPool = new RoundRobinPool(deploymentConfig);

                    props = _actorSystem.DI().Props(actorType).WithRouter(roundRobinPool);

                }
                else
                {
                    props = _actorSystem.DI().Props(actorType);
                }

                actor = _actorSystem.ActorOf(props, name);
            }

            _actorRefs[name] = new ActorRef(actor);

            return _actorRefs[name];
        }

        /// <summary>
        /// Builds a HOCON path into the deployment block: "Orders" gives
        /// "akka.actor.deployment./Orders", and a null or blank name returns the whole block. It
        /// reads the section's own config, which does not include the port override applied in the
        /// constructor.
        /// </summary>
        private Config GetConfig(string actorName = null)
        {
            if (!String.IsNullOrWhiteSpace(actorName))
            {
                actorName = string.Format("./{0}", actorName);
            }

            string config = string.Format("akka.actor.deployment{0}", actorName);

            return _akkaConfigurationSection.AkkaConfig.GetConfig(config);
        }


        private string GetConfigString(Config deploymentConfig, string propertyName)
        {
            return deploymentConfig?.GetString(propertyName);
        }

        /// <summary>
        /// Consistent-hashing key: the Key of request and response messages; any other message maps
        /// to null.
        /// </summary>
        private object HashMapping(object m) 
        {
            if (m is RequestMessageBase)
            {
                return ((RequestMessageBase)m).Key;
            }

            if (m is ResponseMessageBase)
            {
                return ((ResponseMessageBase)m).Key;
            }
            return null;
        }

        /// <summary>
        /// Drops every cached handle whose path contains fullPath as a substring, skipping
        /// Register's null entries, so later Get calls look those actors up again. The path also
        /// leaves the whitelist, and RestoreActorByPath adds it back.
        /// </summary>
        public void RemoveActorsFromDictionaryByPath(string fullPath)
        {
            IActor actorRef;

            foreach (var keyValuePair in _actorRefs)
            {
                if(keyValuePair.Value != null && keyValuePair.Value.PathStr.Contains(fullPath)) {
                    _actorRefs.TryRemove(keyValuePair.Key, out actorRef);
                }
            }

            _whiteListedRemotePaths.Remove(fullPath);

        }

        public void RestoreActorByPath(string fullPath)
        {
            _whiteListedRemotePaths.Add(fullPath);
        }

        /// <summary>
        /// Lists each distinct remote value found in the deployment entries; the dictionary serves
        /// only to drop duplicates.
        /// </summary>
        public IEnumerable<string> GetAllRemoteAddresses()
        {
            var dict = new Dictionary<string,int>();

            foreach (var root in GetConfig().Root.Values)
            {
                foreach (var item in ((HoconObject)root).Items)
                {
                    var key = item.Key.Substring(1);
                    foreach (var value in item.Value.Values)
                    {
                        var remoteConfig = ((HoconObject)value).GetKey("remote");
                        if (remoteConfig != null)
                        {
                            var remote = remoteConfig.GetString();
                            dict[remote] = 0;
                            
                        }
                    }
                }
            }
            return dict.Keys.ToList();
        }
    }
}
