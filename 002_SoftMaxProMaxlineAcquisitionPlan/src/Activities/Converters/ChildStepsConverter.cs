/*
 * Turns a sequence of acquisition plan steps into a collection of MaxlinePropertyDesigner elements
 * for one-way WPF binding. Each designer is given the pane view model that was passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Converters
{
    public class ChildStepsConverter : IValueConverter
    {
        /// <summary>
        /// Held through a WeakReference. Once the target is no longer available, Convert returns
        /// null.
        /// </summary>
        private readonly WeakReference<IMaxlineSettingsEditorViewModel> _maxlineSettingsPaneViewModel;

        public ChildStepsConverter(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = new WeakReference<IMaxlineSettingsEditorViewModel>(maxlineSettingsPaneViewModel);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a sequence of steps, including null, yields null rather than
            // an empty collection.
            if (!(value is IEnumerable<IAcquisitionPlanStep> acquisitionPlanSteps))
            {
                return null;
            }
            IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel;
            if (_maxlineSettingsPaneViewModel.TryGetTarget(out maxlineSettingsPaneViewModel) == false)
            {
                return null;
            }
            // Steps whose GetSettings returns null are skipped, so three steps with one lacking
            // settings give two designers.
            return new Collection<FrameworkElement>(acquisitionPlanSteps
                .Where(step => step.GetSettings() != null)
                .Select(step => new MaxlinePropertyDesigner(step, maxlineSettingsPaneViewModel))
                .ToList<FrameworkElement>());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
