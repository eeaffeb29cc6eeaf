namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Each service in the network has the same key if it is the same type!
    /// Use this for lookup e.g. removal of running messages.
    /// </summary>
    public enum ActorServiceKey
    {
        /// <summary>
        /// None is the default value, before a service id is assigned.
        /// </summary>
        None,
        Frontend,
        Webservice,
        Core,
        Data,
        Remote,
        RemoteInstrument,
        InstrumentServer,
        AppManager,
        Network,
        Instrument,
        CommServerMain,
        RemoteInstrumentService
    }
}
