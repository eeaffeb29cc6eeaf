using System;
using System.Collections.Generic;
using System.Windows;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.AuditTrail;
using DocumentModelWrapper;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.UserConfig;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// To be used by CuvetteSetSectionVm to clear clipboard contents, copy and paste data to respecitve values for CuvetteSection object.
    /// </summary>
    internal interface ICuvetteClipboardUtility
    {
        /// <summary>Checks whether any of the cuvetteviewmodels in the collection has data (raw or reduced)</summary>
        /// <param name="cuvetteSection">cuvettes to check if any has data.</param>
        /// <returns>bool indicating whether any of the cuvette has data.</returns>
        bool AnyTargetCuvetteContainsData(ICuvetteSection cuvetteSection);
        /// <summary>Copy data to internal variables and return clipboard contents as string.</summary>
        /// <param name="cuveteSetSection">Cuvette section to copy the data from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cuveteSetSection"/> is null.</exception>
        /// <returns>clipboard contents as string</returns>
        string CopyInternallyAndGetClipboardContent(ICuvetteSection cuveteSetSection);
        /// <summary>See if the data is copied to internal clipboard object and the size is same as data in selected cuvette section.</summary>
        /// <param name="cuveteSetSection">Cuvette section in which the data is to be pasted.</param>
        /// <param name="copiedDataSettings">Reader settings of the data that is copied from. Can be null.</param>
        /// <returns>Whether the copied data is compatible to target for pasting.</returns>
        bool IsCopiedDataSettingsNotCompatible(ICuvetteSection cuveteSetSection, out ReaderSettingsBase copiedDataSettings);
        /// <summary>Paste data from clipboard and set it to cuvetteset section and display options and data reduction settings.</summary>
        /// <param name="cuveteSetSection">Cuvette section in which data is to be pasted.</param>
        /// <param name="useInternalData">if we want to use internal data object or parse the clipboard contents.</param>
        /// <param name="clipboardText">clipboard content as string</param>
        /// <param name="pastedCuvetteIndeces">List of pasted cuvette indeces.</param>
        /// <returns>bool indicating the success of the operation.</returns>
        bool PasteDataFromClipboardToCuvette(ICuvetteSection cuveteSetSection, bool useInternalData, string clipboardText, out IEnumerable<int> pastedCuvetteIndeces);

        /// <summary>Gets copy display options stored in internal object.</summary>
        DisplayOptions CopyDisplayOptions { get; }
        /// <summary>Gets copy data reduction settings stored in internal object.</summary>
        DataReductionSettings CopyDataReductionSettings { get; }

        /// <summary>Set the clipboard value.</summary>
        /// <param name="text">Text to be set in the clipboard.</param>
        /// <returns>Success</returns>
        bool SetClipboard(string text);

        /// <summary>Get the values copied in clipboard as string and also sets flag whether internal data can be used.</summary>
        /// <param name="useInternalData">pass by reference flag indicating whether we can use internally copied data or not. Will be true in case 
        /// text is equal to Strings.NA or text is empty and internalData cache has data.</param>
        /// <returns>clipboard content as string.</returns>
        /// <exception cref="ArgumentNullException">clipboard does not contain any text value and clipboard/ internalData cache are empty.</exception>
        string GetClipboardValues(out bool useInternalData);
        /// <summary>
        /// See whether the clipboard has data is being copied from the same experiment object.
        /// </summary>
        /// <returns>True in case internal data.</returns>
        /// <exception cref="ArgumentException">The data was deposited to clipboard by a different process.</exception>
        bool CopyHasInternalData();

        /// <summary>
        /// Indicates whether or not the text in the clipboard contains text that can be pasted into the target element.
        /// </summary>
        /// <returns>Whether or not there is delimited text to use.</returns>
        bool ClipboardContainsText();

        /// <summary>
        /// Indicates whether copied data Exceeds Max Cuvette selection of the target cuvette section.
        /// </summary>
        /// <returns>Whether or not copied data Exceeds Max Cuvette selection of the target cuvette section</returns>
        /// <exception cref="InvalidOperationException">clipboard object does not have data.</exception>
        /// <param name="cuvetteSetSection">Cuvette section in which the data is to be pasted.</param>
        bool IsCopiedDataExceedsMaxCuvette(ICuvetteSection cuvetteSetSection);
    }
}
