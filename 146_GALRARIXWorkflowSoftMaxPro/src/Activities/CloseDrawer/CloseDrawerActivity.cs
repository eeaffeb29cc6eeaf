/*
 * Closes the instrument drawer as an asynchronous workflow step. It polls once a second until the
 * drawer reports closed, or until the workflow is cancelled or a pause is requested. Both the
 * activity's cancellation token and the pause service's token feed one linked token, which stops
 * the poll loop and is also handed to Task.Run.
 */
using System.Activities;
using System.Threading;
using System.Threading.Tasks;
using GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.CloseDrawer
{
    public class CloseDrawerActivity : AsyncSmpActivityBase<bool>
    {
        protected override Task<bool> ExecuteAsync( AsyncCodeActivityContext context,
            CancellationToken cancelToken )
        {
            var logger = context.GetExtension<ILogger>();
            var pauseService = context.GetExtension<PauseRequestService>();
            // Linking the two tokens means either a cancel or a pause request ends the wait below,
            // not just a cancel.
            var pauseAndCancelToken =
                 CancellationTokenSource.CreateLinkedTokenSource( cancelToken, pauseService.Token );

            logger?.Debug( $"[{nameof(CloseDrawerActivity)}] ExecuteAsync." );

            return Task.Run( () =>
                              {
                                   logger?.Debug( $"[{nameof(CloseDrawerActivity)}] ExecuteAsync task started." );
                                   var instrumentService = ApplicationServiceProvider.Instrument;
                                   // If the drawer is already closed, no close command is sent and
                                   // the task returns at once.
                                   if ( instrumentService.IsDrawerOpen )
                                   {
                                        logger?.Debug( $"[{nameof(CloseDrawerActivity)}] closing instrument drawer.");
                                        instrumentService.CloseDrawer();
                                        // CloseDrawer only starts the motion, so the state is
                                        // re-read every 1000 ms until it changes or the linked
                                        // token is cancelled.
                                        while ( instrumentService.IsDrawerOpen &&
                                                !pauseAndCancelToken.IsCancellationRequested )
                                        {
                                            Thread.Sleep( 1000 );
                                        }
                                   }

                                   // The result is true whether the loop ended because the drawer
                                   // closed or because of cancellation.
                                   return true;
                              }
                , pauseAndCancelToken.Token );
        }
    }
}
