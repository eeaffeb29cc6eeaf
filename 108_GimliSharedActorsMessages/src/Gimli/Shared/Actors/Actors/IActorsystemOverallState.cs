using System.Collections.Generic;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// State of the local actor system that is shared with the actors built on it. The setters
    /// allow any holder to change the init state, restart flag and service id.
    /// </summary>
    public interface IActorsystemOverallState
    {
        /// <summary>
        /// Tells if the actorsystem is initialized, normally set by the core actor.
        /// </summary>
        InitFinishedState InitState { get; set; }
        /// <summary>
        /// More informational than InitState
        /// </summary>
        InitLevel InitLevel { get; set; }

        /// <summary>
        /// If true, the actorsystem can be shut down, else no.
        /// Read access only!
        /// </summary>
        bool IsShutdownAllowed { get; }
        /// <summary>
        /// Holds the reason keys.
        /// Read access only!
        /// </summary>
        List<ReasonIdentifier> ShutdownForbiddenReasons { get; }
        /// <summary>
        /// Disables/blocks shutdown with a reason
        /// </summary>
        /// <param name="reason"></param>
        /// <returns></returns>
        ReasonIdentifier DisableShutdown(ShutdownForbiddenReason reason);
        /// <summary>
        /// For some normal restarts like if you run Instrument-service and the LIS-values changes.
        /// In this case we don't want to send a sound etc. for saying: the service is down.
        /// </summary>
        bool WasRestarted { get; set; }
        /// <summary>
        /// With this ServiceId we are able to find e.g the ServiceLevelController, and other infos
        /// our Configuration
        /// </summary>
        ActorServiceKey ServiceId { get; set; }
    }

    /// <summary>
    /// The names of the levels carry a number prefix. The L100 and L101 entries are outside the L0
    /// to L4 start-up sequence.
    /// </summary>
    public enum InitLevel
    {
        /// <summary>
        /// If Core actor started, we have a System Level actorsystem
        /// </summary>
        L0_Starting,
        /// <summary>
        /// If Core actor started, we have a System Level actorsystem
        /// </summary>
        L1_SystemStarted,
        /// <summary>
        /// If this service has finished creating and challenging
        /// proxy-actors this state is reached.
        /// Can be used to disable console output e.g.
        /// </summary>
        L2_ProxysLive,
        /// <summary>
        /// Never changed to init-finished, but both are here to dramatically clarify the difference
        /// between intermediate states and fully OPERATIONAL operation (e.g. single instruments can be paused and thus the
        /// actor system will be operational. Only if all instruments are paused the service-level will 
        /// change to init-finished. 
        /// Why using init-Background worker? He could allow for local-service caching instead of
        /// asking remote services for always constant information.
        /// </summary>
        L3_Operational,
        /// <summary>
        /// Means that actors are now able to use caching istead of polling the actors for the needed info.
        /// </summary>
        L4_Initialized,
        /// <summary>
        /// If this service has finished creating and challenging
        /// proxy-actors this state is reached.
        /// Can be used to disable console output e.g.
        /// </summary>
        L100_WaitASecond,
        /// <summary>
        /// If this service has finished creating and challenging
        /// proxy-actors this state is reached.
        /// Can be used to disable console output e.g.
        /// </summary>
        L101_ReinitProxies
    }

    /// <summary>
    /// None is the default value, before any initialization has begun.
    /// </summary>
    public enum InitFinishedState
    {
        None,
        /// <summary>
        /// Only set by the core-actor, one needs to ask the core-actor for this value
        /// </summary>
        Initializing,
        /// <summary>
        /// Usually initialized by the core actor.
        /// </summary>
        FinishedWithSuccess,
        /// <summary>
        /// Initialization has ended but failed. This is distinct from Initializing, so waiting code
        /// can stop.
        /// </summary>
        FinishedWithError

    }
    /// <summary>
    /// State is used to ask the logged in user if he really wants to close the software outside pause/save all.
    /// </summary>
    /// <remarks>
    /// Remote instrument service and Synchronization-Controller shutdown allowance never changes, only
    /// KeepAliveGreeter sequences must be restarted and Sync has to check if wl protocol is allowed or not and block if so.
    /// </remarks>
    public enum ShutdownForbiddenReason
    {
        /// <summary>
        /// None is the default value and carries no blocking reason.
        /// </summary>
        None,
        /// <summary>
        /// Shutdown is blocked while instrument commands are running.
        /// </summary>
        InstrumentCommandsBeingExecuted,
        /// <summary>
        /// Shutdown is blocked while files are being written.
        /// </summary>
        WritingToFilesystem,
    }
}
