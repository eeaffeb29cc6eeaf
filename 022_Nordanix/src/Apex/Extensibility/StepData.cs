/*
 * Describes one named piece of step data: an alias, enabled and removable flags, and a .NET Type
 * that the constructor resolves from a type-name string.
 */
namespace Apex.Extensibility
{
    using System;

    public class StepData
    {
        private string _dataName;
        private string _alias;
        private bool _removeable;
        private Type _dataType;

        public StepData()
            : this("", "System.String", "", false)
        {
        }

        private bool _enabled=true;
        public StepData(string dataName, string dataType, string alias, bool removeable)
        {
            _dataName = dataName;
            _alias = alias;
            _removeable = removeable;

            // A name with a dot after its first character is looked up as given; otherwise
            // "System." is put in front. The lookup ignores case and does not throw, so "double"
            // resolves to System.Double while "int" finds nothing. A null dataType throws
            // NullReferenceException here.
            if (dataType.IndexOf(".") > 0)
                _dataType = Type.GetType(dataType.ToString(), false, true);
            else
                _dataType = Type.GetType("System." + dataType.ToString(), false, true);

            // Any name that does not resolve falls back to String, so Type is never null.
            if (_dataType == null)
                _dataType = typeof(String);

        }

        public string Name
        {
            get { return _dataName; }
        }

        public Type Type
        {
            get { return _dataType; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Removeable
        {
            get { return _removeable; }
            set { _removeable = value; }
        }

        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

    }
}
