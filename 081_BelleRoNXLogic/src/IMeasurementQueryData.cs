/*
 * Change-notifying contract that ties a transform ID to a MeasurementSetQuery with its result and
 * summary tables. SetDefaultQuery sets a default query for a given dataset, and its second
 * overload also takes a callback that receives an IDataset and a MeasurementSetQuery.
 */
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Measurement;
using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
    public interface IMeasurementQueryData : INotifyPropertyChanged
    {
        string TransformID { get; }
        MeasurementSetQuery Query { get; set; }
        DataTable ResultData { get; }
        DataTable SummaryData { get; }

        [ SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset" )]
        void SetDefaultQuery( IDataset activeDataset );

        [ SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset" )]
        void SetDefaultQuery( IDataset activeDataset, System.Action<IDataset, MeasurementSetQuery> callbackForSetDefaultQuery );
    }
}
