/*
 * Editor view model contract: it takes a settings model to initialize with, reacts to navigation
 * and wavelength selection changes, rechecks errors and signals edits through an event.
 */
using System;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public interface ISettingsEditorViewModel
    {
        event EventHandler SettingsModifiedEvent;

        void AssignSettingsModelAndInitialize(SettingsModel.IMaxlineSettings settings);

        void CheckAndUpdateErrorStates();

        void HandleNavigationSelectionChanged();

        void HandleWavelengthSelectionChanged();

    }
}
