/*
 * Builds a grid view model that lists plugins. It defines six columns first, then adds one row per
 * reader plugin from ReaderManager, then adds a final row for the loaded GxP plugin. Each column
 * constant is both the header label and the field name, and the same constant is the key used to
 * fill a record's cell. A column and its cells stay linked only while those strings match.
 */
using System.Collections.Generic;
using GALRARIX.DeviceDetection;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ReaderFramework;

namespace SoftMaxPro.ViewController
{
    public class AdvancedPluginViewModel : DataGridVM
    {
        private IEnumerable<AvailablePlugins> mPlugins;
        private const string cPlugin = "Plugin";
        private const string cLocation = "Location";
        private const string cAssemblyVersion = "Assembly Version";
        private const string cInterfaceVersion = "Interface Version";
        private const string cLoaded = "Loaded";
        private const string cLoadErrors = "Load Errors";

        public AdvancedPluginViewModel()
        {
            mPlugins = ReaderManager.Instance.GetPluginData();
            // Passed as the sort flag to every AddField and AddRecord call below.
            bool isSortEnable = false;
            var bvm = new FieldVM(new Field { HeaderLabel = cPlugin, Name = cPlugin });
            AddField(bvm, isSortEnable);
            bvm = new FieldVM(new Field { HeaderLabel = cLocation, Name = cLocation, Width = 300 });
            AddField(bvm, isSortEnable);
            bvm = new FieldVM(new Field { HeaderLabel = cInterfaceVersion, Name = cInterfaceVersion });
            AddField(bvm, isSortEnable);
            bvm = new FieldVM(new Field { HeaderLabel = cAssemblyVersion, Name = cAssemblyVersion });
            AddField(bvm, isSortEnable);
            bvm = new FieldVM(new Field { HeaderLabel = cLoaded, Name = cLoaded });
            AddField(bvm, isSortEnable);
            bvm = new FieldVM(new Field { HeaderLabel = cLoadErrors, Name = cLoadErrors });
            AddField(bvm, isSortEnable);

            // Rows follow the order GetPluginData returns. The Interface Version cell of a reader
            // plugin takes its DeviceVersion.
            foreach (var plugin in mPlugins)
            {
                var record = new RecordVM();
                AddRecord(record, isSortEnable);
                record[cPlugin] = plugin.BaseName;
                record[cLocation] = plugin.NameAndLocation;
                record[cInterfaceVersion] = plugin.DeviceVersion;
                record[cAssemblyVersion] = plugin.AssemblyVersion;
                record[cLoaded] = plugin.Loaded;
                record[cLoadErrors] = plugin.Error;
            }

            // The GxP plugin row comes after every reader plugin row. Its Interface Version cell
            // comes from InterfaceVersion rather than DeviceVersion.
            var sRecord = new RecordVM();
            AddRecord(sRecord, isSortEnable);
            ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            var plug = gxpPlugin.GetPluginInformation;
            sRecord[cPlugin] = plug.BaseName;
            sRecord[cLocation] = plug.NameAndLocation;
            sRecord[cInterfaceVersion] = plug.InterfaceVersion;
            sRecord[cAssemblyVersion] = plug.AssemblyVersion;
            sRecord[cLoaded] = plug.Loaded;
            sRecord[cLoadErrors] = plug.Error;
        }
    }
}
