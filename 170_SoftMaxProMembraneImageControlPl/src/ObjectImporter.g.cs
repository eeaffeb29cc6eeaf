using System;

//Interface Here for use by class.
namespace SoftMaxPro.MembraneImageControlPlugIn
{
    internal interface IExternaDataProcessor
    {
        string ProcessDataAndGenerateImage(SoftMaxPro.ReaderInterface.ExternalDataSupport.IExternalOperationParamVer1 data);
        string VerifyAndGenerateImage(SoftMaxPro.ReaderInterface.ExternalDataSupport.IExternalOperationParamVer1 data);
    }
}

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
    internal interface IFileLocationInfo
    {
        string FilePath { get; }
        string FileName { get; }
        string Extension { get; }
        string FileDirectory { get; }
    }
}

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
    public interface ITifConverter
    {
        void Convert(string newImageFullPath, SoftMaxPro.ReaderInterface.IPlateInfo plateInfo, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions);
        void DeleteImage(string fullImagePath);
    }
}

namespace SoftMaxPro.MembraneImageControlPlugIn.Toolbar
{
    // Defines a block of code that will be executed when requested
    internal delegate void ExecuteEvent();

    // Defines a block of code to execute requiring a boolean value; that being toggled on/off
    internal delegate void ExecuteBoolEvent(bool value);

    // Defines a block of code to execute requiring an integer value; that being a slider value
    internal delegate void ExecuteIntEvent(int value);

    // Defines a block of code to execute dealing with Lut changes
    internal delegate void LutChangeEvent(String lutName);
    internal interface IImageControlHeader
    {
        bool ImageControlHasImage { get; set; }
        int SubtractValueMin { get; set; }
        int SubtractValueMax { get; set; }
		string SubtractValue { get; set; }
        event EventHandler SettingsChanged;
        bool IsNormalized { get; set; }
        bool IsLog { get; set; }
        bool IsUnlocked { get; set; }
        bool IsInverted { get; set; }
        string SelectedLut { get; set; }
        String SelectedImageResolution { get; set; }
        event EventHandler RestoreExecuted;
        event EventHandler SelectedLutChanged;
    }
}
