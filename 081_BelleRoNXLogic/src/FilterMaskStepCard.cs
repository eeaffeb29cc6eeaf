/*
 * Shows the Filter Mask step's filters as an editable list of FilterSpecification objects and
 * keeps that list matched with the step's FilterMaskInputParameters. On construction the stored
 * SimpleFilters become specifications. After that, each add, delete or edit of a specification
 * rebuilds the parameters' filter list from the UI list, in the UI list's order. Each rebuild
 * marks the step modified and asks the CustomAnalysis to propagate input changes from this step's
 * number. Edits reach the card through PropertyChanged handlers, which are attached when a spec is
 * loaded or added and detached when it is deleted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Class based upon <see cref="StepCard"/> that adds responsibility for Filter Mask transform
    /// configuration UI presentation and events.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FilterMaskStepCard : StepCard
    {
        public FilterMaskStepCard(
            CustomAnalysis customAnalysis, 
            ICustomTransformStep stepParameters, 
            int stepNumber, 
            string stepTitle)
            : base(
                customAnalysis,
                stepParameters,
                stepNumber,
                true,
                stepTitle)
        {
            Filters = new ObservableCollection<FilterSpecification>();

            AddFilter = CommandParameter.Create(
                null,
                "AddFilter",
                UserStrings.FilterMaskAddButtonDisplayName,
                UserStrings.FilterMaskAddButtonDescription,
                _AddFilter);

            // The callback expects its argument to be the FilterSpecification to remove, and
            // anything else is ignored.
            DeleteFilter = CommandParameter.Create(
                null,   
                "DeleteFilter",
                UserStrings.FilterMaskDeleteButtonDisplayName,
                UserStrings.FilterMaskDeleteButtonDescription,
                _DeleteFilter);

            // With any other parameter type, AvailableMeasurementColumnInfo stays null and Filters
            // stays empty.
            var parms = StepParameters.StepSettings.InputParameters as FilterMaskInputParameters;
            if (parms != null)
            {
                AvailableMeasurementColumnInfo = new ObservableCollection<ColumnConfigurationInfo>();
                // The object id column is left out of the columns offered to the UI.
                foreach (var info in parms.ColumnInfo.Where(i => i.Name != DbConstants.ObjectId.Name))
                {
                    AvailableMeasurementColumnInfo.Add(info);
                }
                _TransformFiltersToSpecifications(parms);
            }

            // This is subscribed only after the initial load, so filling Filters from the stored
            // parameters does not write them back, mark the step modified or propagate.
            Filters.CollectionChanged += _HandleFiltersCollectionChanged;
        }

        public CommandParameter AddFilter
        {
            get;
            private set;
        }

        public CommandParameter DeleteFilter
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnConfigurationInfo> AvailableMeasurementColumnInfo
        {
            get;
            private set;
        }

        public ObservableCollection<FilterSpecification> Filters
        {
            get;
            private set;
        }

        private void _TransformFiltersToSpecifications(FilterMaskInputParameters filterMaskInputParameters)
        {
            // Clearing comes before the null check, so null parameters leave an empty list.
            Filters.Clear();

            if ((filterMaskInputParameters == null) || (filterMaskInputParameters.Filters == null))
            {
                return;
            }

            // Only SimpleFilter entries are converted, and other items in the stored list are
            // skipped.
            foreach (var filter in filterMaskInputParameters.Filters.OfType<SimpleFilter>())
            {
                string name = filter.ColumnName.GetValue();
                // A filter whose column name is not among the available columns falls back to the
                // first available column, which needs at least one column to exist.
                var info = AvailableMeasurementColumnInfo.FirstOrDefault(i => i.Name == name) ?? AvailableMeasurementColumnInfo[0];
                var spec = new FilterSpecification(info);
                // Values are copied only when the spec's FilterData is typed on double. For other
                // column types the spec keeps the FilterData defaults.
                FilterSpecification.SetFilterSpecification<double>(filter, spec);
                // This is attached after the values are copied, so the value events raised while
                // loading do not trigger rebuilds.
                spec.PropertyChanged += _HandleFilterPropertyChanged;
                Filters.Add(spec);
            }
        }

        private void _SpecificationsToTransformFilters(FilterMaskInputParameters filterMaskInputParameters)
        {
            if (Filters == null)
            {
                return;
            }

            // The stored list is replaced as a whole rather than patched, so its contents and
            // order match Filters after each call.
            filterMaskInputParameters.Filters.Clear();

            foreach (var filter in Filters.Select(filter => filter.CreateSimpleFilter()))
            {
                filterMaskInputParameters.Filters.Add(filter);
            }

            // The step is marked modified and propagation starts from this step's number on every
            // rebuild, even when no value actually differs.
            StepParameters.HasBeenModified.SetValue(true);
            CustomAnalysis.PropagateInputChanges(StepNumber.GetValue());
        }

        /// <summary>
        /// Runs for every Add and Remove on Filters, including those made by the add and delete
        /// commands.
        /// </summary>
        private void _HandleFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var parms = StepParameters.StepSettings.InputParameters as FilterMaskInputParameters;
            _SpecificationsToTransformFilters(parms);
        }

        private void _AddFilter(object obj)
        {
            var parms = StepParameters.StepSettings.InputParameters as FilterMaskInputParameters;
            if (parms != null)
            {
                // With no columns at all, the command does nothing.
                if (parms.ColumnInfo.Count > 0)
                {
                    var info = parms.ColumnInfo[0];   // As calculations are not added, any of these
                                                      // will have the same contents. Start with one
                                                      // and replace if a "known" calculation exists
                    foreach (var candidateInfo in parms.ColumnInfo.Where(info2 => info2.Name == "Area"))
                    {
                        info = candidateInfo;
                    }

                    var filter = new FilterSpecification(info);
                    // Add raises CollectionChanged, which already rebuilds the stored list. The
                    // new spec is watched for edits only after that.
                    Filters.Add(filter);
                    _SpecificationsToTransformFilters(parms);
                    filter.PropertyChanged += _HandleFilterPropertyChanged;
                }
            }
        }

        private void _DeleteFilter(object obj)
        {
            var filter = obj as FilterSpecification;
            if ((filter != null) && (Filters != null))
            {
                // Detached first so the removed spec can no longer trigger rebuilds.
                filter.PropertyChanged -= _HandleFilterPropertyChanged;

                // Remove raises CollectionChanged, which rebuilds the stored list without this
                // spec.
                Filters.Remove(filter);
                
                var parms = StepParameters.StepSettings.InputParameters as FilterMaskInputParameters;
                _SpecificationsToTransformFilters(parms);
            }
        }

        /// <summary>
        /// This event handles PropertyChanged events that are raised by the FilterSpecification objects 
        /// and updates the transform parameters in turn.
        /// </summary>
        private void _HandleFilterPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Any property name, including FilterParameterValue from value edits inside the spec,
            // leads to a full rebuild of the stored list.
            var transformParms = StepParameters.StepSettings.InputParameters as FilterMaskInputParameters;
            _SpecificationsToTransformFilters(transformParms); 
        }
    }
}
