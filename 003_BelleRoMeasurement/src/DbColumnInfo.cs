/*
 * Pairs a column name with the .NET type of its values. Both are fixed by the constructor and can
 * only be read afterwards, so one instance can be shared, as DbConstants does.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;

namespace BelleRo.Measurement
{
    /// <summary>Immutable.</summary>
    public class DbColumnInfo
    {
        private readonly string _name;
        private readonly Type _dataType;

        public string Name
        {
            get { return _name; }
        }

        public Type DataType
        {
            get { return _dataType; }
        }

        public DbColumnInfo(string name, Type type)
        {
            _name = name;
            _dataType = type;
        }
    }
}
