/*
 * Discovers import features through MEF. It builds an aggregate catalog from import assemblies
 * beside the executing assembly, a fixed set of types, and the Import* folders under Plugins. It
 * then composes itself to obtain an IImportFeatureManager and returns that manager's GetImports
 * result. The document controller, its user and a wrapped command controller are stored in
 * exported fields before composition so the composed parts can import them. The container is kept
 * in a field and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
   public class ImportOptionProvider : IDisposable
   {
       /// <summary>
       /// Exporting the Interfaces.
       /// </summary>
       [Export(typeof(IDocumentController))]
       private IDocumentController _documentController;
       [Export(typeof(IUser))]
       private IUser _user;
       [Export(typeof(IImportCommandController))]
       private IImportCommandController _commandController;

      /// <summary>
       /// Container that composes the import parts.
       /// </summary>
       private CompositionContainer SImportCompositionContainer;

      private bool _disposed;

      /// <summary>
      /// The controller must not be null, because its User and CommandController are read first.
      /// The three exported fields are assigned before anything else so they hold the current
      /// values when ComposeParts runs.
      /// </summary>
      public IEnumerable<IImportOption> GetImportOptions(IDocumentController documentController)
      {
         _documentController = documentController;
         _user = documentController.User;
         _commandController = new ImportCommandController(documentController.CommandController);

         //Get the directory of the executing assembly.
         var dllLocation = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

         // Get the *Import*.dll files from our folder
         var importFilesCatalogAll = new DirectoryCatalog(dllLocation, "GALRARIX*Import*.dll");
         var importFilesCatalogSMP = new DirectoryCatalog(dllLocation, "SoftMaxPro*Import*.dll");
         // Get import objects from current asm
         var importSourcesCatalog = new TypeCatalog(typeof(DocumentController));
         // These type catalogs add specific types as parts alongside the discovered DLLs,
         // including this class itself.
         var importDestinationsCatalog = new TypeCatalog(typeof(ImportOptionProvider));
         var gxPImportPermissionCatalog = new TypeCatalog(typeof(SmpGxPImportPermission));
         var importCommandControllerCatalog = new TypeCatalog(typeof (SmpImportCommandController));
         var importTargetManagerCatalog = new TypeCatalog(typeof(SmpImportTargetManager));
         var importUserInteractivityCatalog = new TypeCatalog(typeof(SmpUserInteractivity));
         var userConfigurationCatalog = new TypeCatalog(typeof(SmpUserConfiguration));
         var composablePartCatalogs = new List<ComposablePartCatalog>
                                       {
                                          importFilesCatalogAll,
                                          importFilesCatalogSMP,
                                          importSourcesCatalog,
                                          importDestinationsCatalog,
                                          gxPImportPermissionCatalog,
                                          importCommandControllerCatalog,
                                          importTargetManagerCatalog,
                                          importUserInteractivityCatalog,
                                          userConfigurationCatalog
                                       };
         // Check for ImportFeature DLL's in the Plugins Folder
         var pluginFolder = Path.Combine(new[] { dllLocation, "Plugins" });
         // Searches recursively, so Import* folders at any depth under Plugins are included.
         // Directory.GetDirectories throws if the Plugins folder itself does not exist. Only
         // GALRARIX*Import*.dll files are taken from these folders.
         var importFolders = Directory.GetDirectories(pluginFolder, "Import*", SearchOption.AllDirectories);
         composablePartCatalogs.AddRange(
             importFolders.Select(folder => new DirectoryCatalog(folder, "GALRARIX*Import*.dll")));
         var pluginImportCatalog = new AggregateCatalog(composablePartCatalogs);

         SImportCompositionContainer = new CompositionContainer(pluginImportCatalog);

         try
         {
            // Any composition failure is logged at debug level and swallowed. The null check below
            // then decides the result.
            AttributedModelServices.ComposeParts(SImportCompositionContainer, this);
         }
         catch (System.Exception exception)
         {
            LoggerFactory.Logger.Debug(exception.Message);
         }

         // Null when composition failed or no part exported IImportFeatureManager. In that case
         // callers get an empty list instead of an exception.
         if (_importOptions == null)
         {
             LoggerFactory.Logger.Warning("[ImportOptionProvider] Failed to load IImportFeatureManager, because it was not detected.");
             return new List<IImportOption>();
         }

         // Reading Value creates the manager on first access.
         return _importOptions.Value.GetImports();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Only Dispose() calls this, always with true. The container is disposed and cleared, so a
      /// second Dispose finds nothing to release.
      /// </summary>
      private void Dispose(bool disposing)
      {
         if (!_disposed)
         {
            if (disposing)
            {
               if (SImportCompositionContainer != null)
               {
                  SImportCompositionContainer.Dispose();
                  SImportCompositionContainer = null;
               }
            }
         }

         _disposed = true;
      }

      // Should not be null.
      [Import]
      private Lazy<IImportFeatureManager> _importOptions = null;
   }

}
