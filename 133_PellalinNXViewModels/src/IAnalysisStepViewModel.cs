/*
 * Declares the contract for one analysis step's view model. It offers change notification, hooks
 * for activation and deactivation that receive a view model, a close call with a readable closed
 * flag, loading of a positive and a negative well dataset, and a step name held as a parameter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Pellalin.Analysis.Logic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace Pellalin.NX.ViewModels
{
    public interface IAnalysisStepViewModel : INotifyPropertyChanged
    {
        void ViewIsActivating(IAnalysisStepViewModel viewModel);
        void ViewIsDeactivating(IAnalysisStepViewModel viewModel);
        void Close();
        Boolean IsClosed { get; }
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        void SetWells(WellDataset positiveDataset, WellDataset negativeDataset);
        ValueParameter<String> StepName { get; }
    }
}
