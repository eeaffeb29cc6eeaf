using System;
using System.Linq;
using GALRARIX.Utilities;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Utilities.NumberFormatting;
using GALRARIX.PluginManager;
using SoftMaxPro.Utilities;
using SoftMaxPro.Constants;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.Logger;
using System.Drawing.Imaging;
namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Holds the auto-save choices and their defaults. The constructor is protected, so only
    /// derived types create instances.
    /// </summary>
    public class AutoSaveSettingsForLocationBase
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="AutoSaveSettingsForLocationBase" /> class from being created.
        /// </summary>
        protected AutoSaveSettingsForLocationBase()
        {
            // The defaults are an assigned name in an assigned folder, a new file on each save,
            // raw export, and the data file format.
            IsAssignedNameSelected = true;
            IsAssignedFolderSelected = true;
            IsProtocolNameSelected = false;
            IsProtocolFolderSelected = false;
            IsCreateNewFileSelected = true;
            IsOverwriteFileSelected = false;
            ExportDataFormat = ExportOption.Raw.ToString();
            FileFormat = DocumentController.GetExtensionForFileType(SMPFileType.Data);
            IsDateToBeAppended = false;
            IsTimeToBeAppended = false;
            IsAppendToFileSelected = false;
            // Only read when appending. The derived code starts a new file once the current one
            // holds this many blocks, and a value of 0 or less means no limit.
            NoOfPlates = 10;
            IsSignXMLSelected = false;
            IsXMLFormat5Selected = false;
            IsNotSdaFormat = false;
            FileName = Properties.Resources.DefaultAssignedFileName;
            // PathGuid is left as Guid.Empty, which the derived class treats as file-based storage
            // under FileLocation.
            FileLocation = DocumentController.GetAutoSaveFolder();
            // Support is read once at construction and does not follow later changes.
            IsXMLFormat5Supported = GroupTableViewModel.IsXmlFormat5Supported;
        }
       
        public bool IsCreateNewFileSelected { get; set; }

        public bool IsAssignedNameSelected { get; set; }
       
        public bool IsAssignedFolderSelected { get; set; }

        public bool IsProtocolNameSelected { get; set; }

        public bool IsProtocolFolderSelected { get; set; }
        
        public bool IsOverwriteFileSelected { get; set; }

        public bool IsTimeToBeAppended { get; set; }

        public bool IsDateToBeAppended { get; set; }

        public bool IsNotSdaFormat { get; set; }

        public bool IsAppendToFileSelected { get; set; }

        /// <summary>
        /// The block count at which an appended file is closed and a numbered new one is started.
        /// </summary>
        public int NoOfPlates { get; set; }

        public string ExportDataFormat { get; set; }

        /// <summary>
        /// Gets or sets the file format.
        /// </summary>
        /// <value>The file format.</value>
        public string FileFormat { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file location.
        /// </summary>
        /// <value>The file location.</value>
        public string FileLocation { get; set; }

        /// <summary>
        /// Gets or sets the PathUId.
        /// </summary>
        /// <value>The PathUId.</value>
        public Guid PathGuid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating SignXML is selected.
        /// </summary>
        public bool IsSignXMLSelected { get; set; }

        public bool IsXMLFormat5Selected { get; set; }

        public bool IsXMLFormat5Supported { get; set; }
    }
}
