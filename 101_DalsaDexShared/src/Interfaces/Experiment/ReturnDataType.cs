/*
 * Describes a data type by id, category, value type and name; each subclass adds fields, so a
 * DataTypeFilterGroup carries all fields of both types above it.
 */
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Interfaces.Experiment
{
    public class ReturnDataType
    {
        public int DataTypeId { get; set; }

        public string StringDataTypeId { get; set; }

        public DataTypeCategory? Type { get; set; }

        public DataTypeValueType? ValueType { get; set; }

        public string Name { get; set; }
    }

    public class DataTypeFilter : ReturnDataType
    {
        public int? SumDataTypeId { get; set; }

        /// <summary>
        /// Bounds are nullable, so an unset bound stays distinct from a bound of zero.
        /// </summary>
        public float? MinValue { get; set; }

        public float? MaxValue { get; set; }
    }

    public class DataTypeFilterGroup : DataTypeFilter
    {
        public int GroupCount { get; set; }
    }
}
