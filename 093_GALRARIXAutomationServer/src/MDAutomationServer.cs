using System;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace GALRARIX.AutomationServer
{
    /// <summary>
    /// Registers these codes under this component ID for the shared error handling.
    /// </summary>
    [RegisteredErrorCode(ComponentID = "GALRARIX.AutomationServer")]
    public enum AssemblyErrorCodes : int
    {
         [DisplayString ("Success.")]
        Success = 0,
        [DisplayString ("Unknown error.")]
        Unknown = 1,
       [DisplayString ("Warning.")]
         Warning = 2,

        /// <summary>
        /// Negative value, matching the -1 that the request and response handlers return for
        /// failures.
        /// </summary>
        [DisplayString("Communication error occurred.")]
        CommunicationError = -1
    }

    /// <summary>
    /// Automation Server implementation.
    /// We instance this for each server instance through CreateAutomationServer
    /// </summary>
    public sealed class AutomationServer : BaseAutomationServer, IDisposable
    {
        #region Members

        private IConnectionSettings _connectionSettings;
        private bool _isOpened;
        private readonly ErrorInfo _error;
        private ServiceHost _serviceHost;
        #endregion Members

        #region Constructors
        internal AutomationServer()
        {
            _isOpened = false;
            _error = new ErrorInfo(null);
        }
        #endregion Constructors

        #region Public methods
        /// <summary>
        /// Read only error property to give the enumerated errors directly
        /// </summary>
        public ErrorInfo Error
        {
            get { return _error; }
        }
        
        /// <summary>
        /// Dispose open interfaces
        /// </summary>
        public void Dispose()
        {
            _serviceHost.Close();
        }

        /// <summary>
        /// Automation server factory method (call this to get an instance of our server class
        /// after pre-initialization)
        /// </summary>
        /// <returns></returns>
        static public BaseAutomationServer CreateAutomationServer(IConnectionSettings settings, string dependancyPath, out ErrorInfo error, IServerNotifications serverNotification)
        {
            // The constructor is internal, so outside this assembly this factory is the only way
            // to create a server.
            var server = new AutomationServer();
            // This must happen before Initialize opens the host, so the service created by WCF
            // finds the notification interface.
            StaticServerNotification.SetServerNotification(serverNotification);

            // On failure the caller gets null and the error out parameter instead of an exception.
            if (!server.Initialize(settings, dependancyPath))
            {
                error = server.Error;
                return null;
            }
            error = null;
            return server;
        }

        #endregion Public methods & properties

        #region Primitives

        /// <summary>
        /// Initialize our automation communication objects using WCF code
        /// </summary>
        /// <param name="settings"> Connection settings of the automation device we are connecting to</param>
        /// <returns>True succeeded, false failure. On failure use the Error Property to determine the reason</returns>
        internal bool Initialize(IConnectionSettings settings, string dependancyPath)
        {
            _connectionSettings = settings;
            if (_connectionSettings == null)
            {
                _error.ErrorMsg = "Parameter settings is invalid";
                return false;
            }
            try
            {
                // Create service host to our connection setting
                _serviceHost = new ServiceHost(_connectionSettings.ServiceHost);
                // The contract type, binding and address all come from the settings; a bad value
                // throws InvalidOperationException, caught below.
                _serviceHost.AddServiceEndpoint(_connectionSettings.ContractInterface,
                                                _connectionSettings.GetBinding(),
                                                _connectionSettings.GetUri()
                                                );

                // Known types must be added before Open, because the contract description is fixed
                // once the host opens.
                foreach (var endpoint in _serviceHost.Description.Endpoints)
                {
                    // A null result means no extra types, and the endpoint is left unchanged.
                    var knownOperations = WCFKnownTypesHelper.LoadKnownTypes(dependancyPath , endpoint.Contract.Name);

                    if (knownOperations != null)
                    {
                        foreach (var operation in endpoint.Contract.Operations)
                        {
                            foreach (var op in knownOperations)
                            {
                                // Every loaded type is added to every operation of the contract,
                                // not only to matching operations.
                                operation.KnownTypes.Add(op);
                            }
                        }
                    }
                }

                // Limit concurrent client requests
                var throttle = new ServiceThrottlingBehavior();
                // Up to 10 concurrent calls, which the service handles in parallel under
                // ConcurrencyMode.Multiple.
                throttle.MaxConcurrentCalls = 10;
                throttle.MaxConcurrentInstances = 2;
                // Only one client session at a time; a second client waits until the first session
                // ends.
                throttle.MaxConcurrentSessions = 1;
                _serviceHost.Description.Behaviors.Add(throttle);
 
                // A debug behavior may already come from configuration; in either case exception
                // details are sent to clients as faults.
                if (_serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>() == null)
                {
                    _serviceHost.Description.Behaviors.Add(new ServiceDebugBehavior() { IncludeExceptionDetailInFaults = true });
                }
                else
                {
                    // when creating -  check the Add property (only way to know we are in the configs)

                    _serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                    if (!_serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults)
                    {
                        _serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                    }
                }
                // A port that is already in use or a missing URL reservation shows up here as the
                // exceptions below.
                _serviceHost.Open();
            }
            catch (InvalidOperationException e)
            {
                _isOpened = false;
                _error.ErrorMsg = e.Message;
                return false;
            }
            catch (AddressAlreadyInUseException e)  // Known error port in use
            {
                _isOpened = false;
                _error.ErrorMsg = e.Message;
                return false;
            }
            catch (AddressAccessDeniedException e)
            {
                _isOpened = false;
                _error.ErrorMsg = e.Message;
                return false;
            }
            // Shutdown closes the host only after this flag is set.
            _isOpened = true;
            return true;
        }

        /// <summary>
        /// Shuts down the Automation Server invokes a general close in WCF 
        /// Causes all service and connection threads to close.
        /// </summary>
        public override void Shutdown()
        {
            // Shutdown is skipped for a host that failed to open.
            if (_serviceHost != null && _isOpened)
            {
                _serviceHost.Close();
            }
        }
        #endregion Primitives
    }
}
