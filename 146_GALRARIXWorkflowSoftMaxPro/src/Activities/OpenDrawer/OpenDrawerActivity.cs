/*
 * Opens the instrument drawer as an asynchronous workflow step. It polls once a second until the
 * drawer reports open, or until the workflow is cancelled or a pause is requested through the
 * linked token.
 */
using System.Activities;
using System.Threading;
using System.Threading.Tasks;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    public class OpenDrawerActivity : AsyncSmpActivityBase<bool>
    {
        protected override Task<bool> ExecuteAsync( AsyncCodeActivityContext context,
            CancellationToken cancelToken )
        {
            var logger = context.GetExtension<ILogger>();
            var pauseService = context.GetExtension<PauseRequestService>();
            // The linked token makes either a cancel or a pause request end the wait loop.
            var pauseAndCancelToken =
                 CancellationTokenSource.CreateLinkedTokenSource( cancelToken, pauseService.Token );

            logger?.Debug( $"[{nameof(OpenDrawerActivity)}] ExecuteAsync.");

            return Task.Run( () =>
                              {
                                   logger?.Debug( $"[{nameof(OpenDrawerActivity)}] ExecuteAsync task started.");
                                   var instrumentService = ApplicationServiceProvider.Instrument;
                                   // An already open drawer gets no open command, and the task
                                   // returns immediately.
                                   if ( !instrumentService.IsDrawerOpen )
                                   {
                                        logger?.Debug( $"[{nameof(OpenDrawerActivity)}] opening instrument drawer.");
                                        instrumentService.OpenDrawer();
                                        // OpenDrawer only starts the motion, so the state is
                                        // re-checked every 1000 ms until it opens or the token is
                                        // cancelled.
                                        while ( !instrumentService.IsDrawerOpen &&
                                                !pauseAndCancelToken.IsCancellationRequested )
                                        {
                                             Thread.Sleep( 1000 );
                                        }
                                   }

                                   // True is returned even when the loop stopped because of
                                   // cancellation.
                                   return true;
                              }
                , pauseAndCancelToken.Token );
        }
    }
}
