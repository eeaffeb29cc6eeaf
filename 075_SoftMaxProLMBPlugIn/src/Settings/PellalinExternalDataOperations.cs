/*
 * Exposes one shared object that lists this plug-in's two external data commands: image deletion,
 * then cell-data deletion. The commands and the list are created once in static fields and reused
 * on every call.
 */
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    class PellalinExternalDataOperations : IExternalOperations
    {
         /// <summary>
         /// Shared instance returned by GetPellalinExternalDataOperations; its constructor reads no
         /// static fields, so initialization order does not affect it.
         /// </summary>
         private static readonly IExternalOperations s_defaultDataOperations = new PellalinExternalDataOperations();
         private static IExternalOperationCommand s_deleteImagesOperation = new DeleteImagesOperation();
         private static IExternalOperationCommand s_deleteCellDataOperation = new DeleteCellDataOperation();

         /// <summary>
         /// Static initializers run in textual order, so both commands exist before this list is
         /// built; its order is the order AvailableOperations reports.
         /// </summary>
         private static List<IExternalOperationCommand> s_listCommands =
            new List<IExternalOperationCommand> { s_deleteImagesOperation, s_deleteCellDataOperation };

        public static IExternalOperations GetPellalinExternalDataOperations()
        {
            return s_defaultDataOperations;
        }

        public IEnumerable<IExternalOperationCommand> AvailableOperations
        {
            get
            {
                // Returns the same list object every time, not a copy.
                return s_listCommands;
            }
        }
    }
}
