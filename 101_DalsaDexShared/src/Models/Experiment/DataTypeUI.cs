/*
 * Display settings for one data type. It holds an Id marked [Key], a name, a DataTypeCategory, a
 * DataTypeValueType and three independent flags: Heatmap, Show and Graph. All members are plain
 * auto-properties with no validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class DataTypeUI
    {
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
        public DataTypeCategory Type
        {
            get;
            set;
        }
        public bool Heatmap
        {
            get;
            set;
        }
        public bool Show
        {
            get;
            set;
        }
        public bool Graph
        {
            get;
            set;
        }
        public DataTypeValueType ValueType
        {
            get;
            set;
        }
    }
}
