/*
 * Defines how the plan manager reaches a settings pane view model. It reads the selected read
 * mode, read type, cartridges and settings. It drives the selection of cartridge, read mode, read
 * type and read order. WrappedObject returns the underlying object itself, and
 * NotifyPropertyChanged exposes its change notifications to subscribers. Navigation objects are
 * looked up by one type name or by a list of names, and the result is then passed to NavigateTo.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsViewController;

namespace LmbAcquisitionPlanManager
{
    public interface ISettingsPaneViewModelWrapper
    {
        NavigationObject GetNavigationObject(string typeName);

        NavigationObject GetNavigationObject(IEnumerable<string> namesToSearch);

        void NavigateTo(NavigationObject navigationObject);
        INotifyPropertyChanged NotifyPropertyChanged { get; }
        ParadigmReadModeObject GetSelectedReadMode();
        object WrappedObject { get; }
        SoftMaxPro.ReaderInterface.ReadType SelectedReadType { get; }
        ReadTypeObject SelectedReadTypeObject { get; }
        IEnumerable<CartridgeTypeObject> BuiltInCartridges { get; }
        IEnumerable<CartridgeTypeObject> Cartridges { get; }
        IParadigmSettings Settings { get; }
        void CheckTiming();
        void SelectCartridge(string cartName);
        void SelectReadMode(MeasureTech readMode);
        void SelectReadType(SoftMaxPro.ReaderInterface.ReadType readType);
        void SetReadOrder(ProcModes procMode);
        bool ShowOptimizerInfo { get; set; }
        ProcModes GetReadOrder { get; }
        bool MethodVisible { get; set; }
        bool CanReadFromBottom();
        void ResolveShakeSettings();
        bool CanReadFromTop(MeasureTech readMode);
        string GetTextFromResource(string key);
        void SetAbsWavelengthMaximum();
    }
}
