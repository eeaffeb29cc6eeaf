using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Serializable summary row of one data type for display, with min, max and mean kept as
    /// strings.
    /// </summary>
    [Serializable]
    public class AnalysisAggregateDataUI
    {
        /// <summary>
        /// Marked as the key for annotation-based mappers.
        /// </summary>
        [Key]
        public string Id
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Tells how the string values below are to be read.
        /// </summary>
        public DataTypeValueType DataType
        {
            get;
            set;
        }
        public string MinValue
        {
            get;
            set;
        }
        public string MaxValue
        {
            get;
            set;
        }
        public string MeanValue
        {
            get;
            set;
        }
    }
}
