using System.Configuration;

namespace Gimli.Shared.Actors.AppStarter
{
    /// <summary>
    /// One startup element of the starter's config: a service and, if it starts with an actor
    /// system, that system's name, port and top-level actor class.
    /// </summary>
    public class StartupElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("startWithActor")]
        public bool StartWithActor
        {
            get { return (bool)this["startWithActor"]; }
        }

        [ConfigurationProperty("actorName")]
        public string ActorName
        {
            get { return (string)this["actorName"]; }
        }

        [ConfigurationProperty("actorPort")]
        public int ActorPort
        {
            get { return (int)this["actorPort"]; }
        }

        [ConfigurationProperty("actorClass")]
        public string ActorClass
        {
            get { return (string)this["actorClass"]; }
        }

        [ConfigurationProperty("initAS")]
        public bool InitAS
        {
            get { return (bool)this["initAS"]; }
        }
    }
}
