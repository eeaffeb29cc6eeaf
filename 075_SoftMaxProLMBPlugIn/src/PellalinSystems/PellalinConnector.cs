/*
 * Process-wide singleton that opens and closes an IFwConnection to the device. Its error handler
 * is shared with the PellalinResponseHandler singleton. Connect returns early if the connection is
 * null or already open. If no listed device id is available, it resets and disconnects the port
 * and probes again. It then tries to connect at most twice, with a one-second pause and a
 * disconnect between the tries. Disconnect resets and then disconnects, logging any failure
 * without throwing.
 */
using System;
using System.Globalization;
using System.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// This class provides underlying connector type functionality for the Pellalin Singleton.
	/// </summary>
	public class PellalinConnector : IPellalinConnector
	{
		/// <summary>
		/// volatile, so the double-checked lock in Instance never hands out a reference to a partly
		/// built object.
		/// </summary>
		private static volatile PellalinConnector _instance;
		private static readonly object SyncRoot = new object();
		private IErrorHandling _errorHandling;
		private readonly PellalinResponseHandler _pellalinResponseHandler;
		private readonly ISoftwareLog _logger = LoggerFactory.Logger;

		private PellalinConnector()
		{
			_pellalinResponseHandler = PellalinResponseHandler.Instance;
		}

		/// <summary>
		/// Creation of class via singleton pattern
		/// </summary>
		public static IPellalinConnector Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (SyncRoot)
					{
						if (_instance == null)
							_instance = new PellalinConnector();
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Error handler to use when errors occur
		/// </summary>
		public IErrorHandling ErrorHandling
		{
			get { return _errorHandling; }
			set
			{
				_errorHandling = value;
				// Also passed to the response handler, so device responses and connection failures
				// report to the same handler.
				_pellalinResponseHandler.ErrorHandling = value;
			}
		}

		/// <summary>
		/// Connect to the Pellalin device
		/// </summary>
		/// <param name="pellalinConnection">Pellalin connection reference for the device</param>
		/// <param name="logOnly">When true, a connection failure is not reported to the error handler</param>
		/// <returns>If successful</returns>
		public bool Connect (IFwConnection pellalinConnection, bool logOnly)
		{
			if (pellalinConnection == null)
				return false;
			if (pellalinConnection.IsOpen())
				return true;

			string id;
			// Probes the ids in SmmDeviceIds order and sets id to the one found.
			if (!pellalinConnection.IsAvailable(PellalinConstants.SmmDeviceIds, out id))
			{
				_logger.Info("Pellalin USB port not available, trying reset.");
				try
				{
					pellalinConnection.Reset();
					_logger.Debug("Pellalin USB comm reset completed successfully.");
				}
				catch (Exception resetException)
				{
					_logger.Debug("Continuing after Pellalin USB comm reset failure: " + resetException.Message);
				}

				try
				{
					pellalinConnection.Disconnect();
					_logger.Debug("Pellalin USB comm disconnect completed successfully.");
				}
				catch (Exception discEx)
				{
					_logger.Debug("Continuing after Pellalin USB disconnect failure: " + discEx.Message);
				}
				// The result of this second probe is not checked. Whatever id it leaves is used
				// for the connect attempts below.
				pellalinConnection.IsAvailable(PellalinConstants.SmmDeviceIds, out id);
			}

			bool attemptedConnection = false;
			try
			{
				pellalinConnection.Connect(id);
				// Reached only if Connect did not throw. Otherwise the pause-and-retry path below
				// runs.
				attemptedConnection = true;
			}
			catch (Exception ex)
			{
				_logger.Debug("Pellalin retrying to connect after failure: " + ex.Message);
			}

			if (!attemptedConnection)
			{
				Thread.Sleep(1000);
				try
				{
					pellalinConnection.Disconnect();
					_logger.Debug("Pellalin USB comm disconnect completed successfully.");
				}
				catch (Exception discEx)
				{
					_logger.Debug("Continuing after Pellalin USB disconnect failure: " + discEx.Message);
				}

				try
				{
					pellalinConnection.Connect(id);
				}
				catch (Exception ex)
				{
					// With logOnly set, a second failure is only logged by the caller's choice.
					// False is returned either way.
					if (!logOnly)
					{
						if (_errorHandling != null)
							_errorHandling.SetLastError(new ComponentError(AcquisitionErrors.UnableToConnectToPellalin, ex));
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Disconnect from Pellalin
		/// </summary>
		/// <param name="pellalinConnection">Pellalin connection reference for the device</param>
		public void Disconnect(IFwConnection pellalinConnection)
		{
			string resetFailureMessage = String.Empty;
			string failureMessage = String.Empty;
			try
			{
				// A failed Reset does not prevent Disconnect. Both messages are kept for the log
				// below.
				pellalinConnection.Reset();
			}
			catch (Exception ex)
			{
				resetFailureMessage = ex.Message;
			}
			try
			{
				pellalinConnection.Disconnect();
			}
			catch (Exception exception)
			{
				failureMessage = exception.Message;
			}

			// Success depends only on Disconnect. A reset failure is only appended to the message.
			if (failureMessage.Length == 0)
			{
				_logger.Debug(String.Format(CultureInfo.CurrentCulture,
					"Pellalin system disconnect succeeded {0}",
					resetFailureMessage.Length == 0 ? String.Empty : 
						"after reset error: " + resetFailureMessage));
			}
			else
			{
				_logger.Warning(String.Format(CultureInfo.CurrentCulture,
					"Pellalin system disconnect failed: {0} {1}",
					failureMessage,
					resetFailureMessage.Length == 0 ? String.Empty : 
						" after reset error: " + resetFailureMessage));
			}
		}
	}
}
