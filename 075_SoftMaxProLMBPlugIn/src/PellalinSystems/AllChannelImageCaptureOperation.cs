/*
 * Wraps an image acquisition operation and reports when every expected image for the given capture
 * requests has arrived. Execute subscribes to the acquisition events, sets the image count to the
 * sum of WellSites over all requests, and then starts the acquisition. Each captured image lowers
 * the count and is forwarded to ImageCaptured without waiting for its handlers. When the count
 * reaches zero, EventImageAcquired is set. On AquisitionDone the code waits on that event for the
 * configured time limit, then raises OperationDone with success or records a timeout error. Stop,
 * CleanUp and the image handler all change the count and the event under _lockImages.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Image capture operation for MiniMax that uses an image acquisition operation to get all required images
	/// for one or more AR tips.
	/// </summary>
	class AllChannelImageCaptureOperation : ErrorHandlingImplDisposable, IImagingOperation
	{
		private readonly IImageAcquisitionOperation _imageAcquisitionOperation;
		private readonly IEnumerable<IImageCaptureRequestParams> _captureRequestParams;
		/// <summary>
		/// Images still expected. It is lowered once per captured image and reset to zero by Stop
		/// and CleanUp, always under _lockImages.
		/// </summary>
		private int _remainingImagesToAcquire;

		internal static IImagingOperation GetOperation (IEnumerable<IImageCaptureRequestParams> captureRequestParams,
			IImageAcquisitionOperation imageAcquisitionOperation)
		{
			return new AllChannelImageCaptureOperation(captureRequestParams, imageAcquisitionOperation);
		}

		/// <summary>
		/// Released when no images remain, or when Stop or CleanUp runs. The AquisitionDone handler
		/// blocks on it.
		/// </summary>
		protected System.Threading.ManualResetEventSlim EventImageAcquired =
			new System.Threading.ManualResetEventSlim(false);

		public event EventHandler<DataResultsArgs> DataResults = (a, e) => { };

		private readonly object _lockImages = new object();

		private AllChannelImageCaptureOperation(IEnumerable<IImageCaptureRequestParams> captureRequestParams,
			IImageAcquisitionOperation imageAcquisitionOperation)
		{
			_imageAcquisitionOperation = imageAcquisitionOperation;
			_captureRequestParams = captureRequestParams;
		}

		public event CommandWithStateHandler OperationDone;
		public event ImageResultsHandler ImageCaptured;

		/// <summary>
		/// Sets the event and clears the count first, so an AquisitionDone handler that is waiting
		/// is released at once. It then stops the acquisition and raises OperationDone with the
		/// canceled state.
		/// </summary>
		public void Stop()
		{
			lock (_lockImages)
			{
				EventImageAcquired.Set();
				_remainingImagesToAcquire = 0;
			}

			if (_imageAcquisitionOperation != null)
			{
				_imageAcquisitionOperation.Stop();
			}

			CommandWithStateHandler done = OperationDone;
			if (done != null)
			{
				// BeginInvoke runs the handlers on a thread-pool thread.
				// OperationDoneAsyncCallBack then ends the call and runs CleanUp.
				done.BeginInvoke(OperationState.s_OperationCanceled, OperationDoneAsyncCallBack, null);
			}
		}

		public void Execute()
		{
			// Reset before counting, so a signal left from an earlier run or Stop cannot release
			// the coming wait early.
			EventImageAcquired.Reset();

			// Handlers are attached before Acquire, so images that arrive straight after the start
			// are still counted.
			HookupEvents();
			try
			{
				_remainingImagesToAcquire = ImagesToAcquire();
				// With no requests, or WellSites summing to zero, nothing will arrive, so the
				// event is set now and AquisitionDone does not sit out the full timeout.
				if (!IsImagesToAcquire())
				{
					EventImageAcquired.Set();
				}

				_imageAcquisitionOperation.Acquire(_captureRequestParams);
			}
			catch (Exception ex)
			{
				LoggerFactory.Logger.Error(ex.Message);
				LoggerFactory.Logger.Error(ex.StackTrace);

				// Exceptions from counting or starting take the same path as OnError from the
				// acquisition, which is SetLastError.
				_imageAcquisitionOperation_OnError(this, new ComponentError(AcquisitionErrors.ImageAcquisitionError, ex));
			}
		}

		private int ImagesToAcquire()
		{
			int result = 0;
			// Example: two requests with WellSites 4 and 9 give 13 expected images.
			foreach (IImageCaptureRequestParams reqParam in _captureRequestParams)
			{
				result += (int)reqParam.WellSites;
			}
			return result;
		}

		private void HookupEvents()
		{
			_imageAcquisitionOperation.ImageCaptured += ImageAcquisitionOperationImageCaptured;
			_imageAcquisitionOperation.AquisitionDone += ImageAcquisitionOperationAquisitionDone;
			_imageAcquisitionOperation.OnError += _imageAcquisitionOperation_OnError;
		}

		private void ImageAcquisitionOperationAquisitionDone(object sender, EventArgs e)
		{
			// A timed-out wait counts as an error only if images are still outstanding. If the
			// count reached zero just as the wait expired, the operation still reports success.
			if (!EventImageAcquired.Wait(LMBPlugInSettings.Default.ImageRequestTimeOut))
			{
				if (IsImagesToAcquire())
				{
					LoggerHelper.Error(String.Format(
						System.Globalization.CultureInfo.CurrentCulture,
						LogMessageResources.TimeOutForImagingAcquisition,
						LMBPlugInSettings.Default.ImageRequestTimeOut), true);

					_imageAcquisitionOperation_OnError(
						this, new ComponentError(AcquisitionErrors.ReadTimeOutError, null));
					return;
				}
			}

			CommandWithStateHandler done = OperationDone;
			if (done != null)
			{
				done.BeginInvoke(OperationState.s_OperationSuccess, OperationDoneAsyncCallBack, null);
			}
		}

		private void OperationDoneAsyncCallBack(IAsyncResult ar)
		{
			try
			{
				// The cast holds because BeginInvoke on a delegate hands this callback an
				// AsyncResult. EndInvoke rethrows any exception the handler threw, and that
				// exception is recorded as the last error.
				var asyncResult = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
				var operationHandler = (CommandWithStateHandler)asyncResult.AsyncDelegate;

				// Call EndInvoke to retrieve the results
				operationHandler.EndInvoke(asyncResult);
			}
			catch (Exception ex)
			{
				SetLastError(PellalinSystemsDeviceErrors.AllChannelImageCaptureOperationError, ex, false);
			}
			finally
			{
				// Runs on both paths, so the event handlers are always detached once OperationDone
				// has finished.
				CleanUp();
			}
		}

		/// <summary>
		/// Reuses CleanUp, so waiters are released and the acquisition events are detached.
		/// </summary>
		protected override void OnErrorCleanUp()
		{
			CleanUp();
		}

		protected override void UnhookEvents()
		{
			_imageAcquisitionOperation.ImageCaptured -= ImageAcquisitionOperationImageCaptured;
			_imageAcquisitionOperation.AquisitionDone -= ImageAcquisitionOperationAquisitionDone;
			_imageAcquisitionOperation.OnError -= _imageAcquisitionOperation_OnError;
		}

		private void CleanUp()
		{
			lock (_lockImages)
			{
				EventImageAcquired.Set();
				_remainingImagesToAcquire = 0;
				UnhookEvents();
			}
		}

		private void _imageAcquisitionOperation_OnError(object sender, IComponentError error)
		{
			SetLastError(error);
		}

		private void ImageAcquisitionOperationImageCaptured(CapturedImageInfo capturedImageInfo)
		{
			lock (_lockImages)
			{
				// Every arriving image lowers the count, even one past the expected total.
				// IsImagesToAcquire treats zero or less as done.
				--_remainingImagesToAcquire;

				ImageResultsHandler captured = ImageCaptured;
				if (captured != null)
				{
					// Handlers run asynchronously, so subscriber code does not run while
					// _lockImages is held.
					captured.BeginInvoke(capturedImageInfo, null, null);
				}

				if (!IsImagesToAcquire())
				{
					EventImageAcquired.Set();
				}
			}
		}

		private bool IsImagesToAcquire()
		{
			// Monitor locks are re-entrant, so this is also safe to call from inside the lock
			// taken in ImageAcquisitionOperationImageCaptured.
			lock (_lockImages)
			{
				return _remainingImagesToAcquire > 0;
			}
		}
	}
}
