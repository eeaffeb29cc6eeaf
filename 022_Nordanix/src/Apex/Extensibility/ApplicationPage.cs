/*
 * Describes one page: flags for visibility in edit and run modes, enabled and selectable flags, a
 * sort order, and two lists of StepData for input and output. The four lookups each walk one list
 * in order and compare names or aliases case-insensitively. They return the first match, or null
 * when nothing matches.
 */
namespace Apex.Extensibility
{
    using System.Collections;

    public class ApplicationPage
    {
        private bool _visibleEdit;
        private bool _visibleRun;
        private bool _visibleEditRun;
        private bool _enabled;
        private bool _selectable;
        private int _order;
        /// <summary>
        /// Both lists are created once and handed out by reference through InputDatas and
        /// OutputDatas, so callers fill them directly. The lookups cast every element to StepData,
        /// so any other kind of element makes them throw InvalidCastException.
        /// </summary>
        private ArrayList _input = new ArrayList();
        private ArrayList _output = new ArrayList();
        private string _name;

        public ApplicationPage()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order: visibleEditOnRun comes last, after
        /// order and selectable.
        /// </summary>
        public ApplicationPage(string name, bool enable, bool visibleEdit, bool visibleRun, int order, bool selectable, bool visibleEditOnRun)
        {
            Name = name;
            Enabled = enable;
            VisibleOnEdit = visibleEdit;
            VisibleOnRun = visibleRun;
            VisibleEditOnRun = visibleEditOnRun;
            Order = order;
            Selectable = selectable;
        }

        public bool VisibleOnEdit
        {
            get { return _visibleEdit; }
            set { _visibleEdit = value; }
        }

        public bool VisibleOnRun
        {
            get { return _visibleRun; }
            set { _visibleRun = value; }
        }

        public bool VisibleEditOnRun
        {
            get { return _visibleEditRun; }
            set { _visibleEditRun = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Selectable
        {
            get { return _selectable; }
            set { _selectable = value; }
        }

        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public string Name
        {
            // A null name reads as an empty string, so callers can compare Name without checking
            // for null.
            get { if (_name == null) return ""; else return _name; }
            set { _name = value; }
        }

        public ArrayList OutputDatas
        {
            get { return _output; }
        }

        public ArrayList InputDatas
        {
            get { return _input; }
        }

        /// <summary>
        /// Both sides are lowered before comparing, so "Speed" matches "SPEED". A null argument, or
        /// an item whose Name is null, throws NullReferenceException instead of returning null.
        /// </summary>
        public StepData OutputDataFromName(string name)
        {
            foreach (StepData d in _output)
                if (d.Name.ToLower() == name.ToLower())
                    return d;
            return null;

        }

        /// <summary>
        /// This is the same search as above, but over Alias. A null alias on either side throws in
        /// the same way.
        /// </summary>
        public StepData OutputDataFromAlias(string alias)
        {
            foreach (StepData d in _output)
                if (d.Alias.ToLower()==alias.ToLower())
                    return d;
            return null;
        }

        public StepData InputDataFromName(string name)
        {
            foreach (StepData d in _input)
                if (d.Name.ToLower() == name.ToLower())
                    return d;
            return null;
        }

        public StepData InputDataFromAlias(string alias)
        {
            foreach (StepData d in _input)
                if (d.Alias.ToLower() == alias.ToLower())
                    return d;
            return null;
        }



    }
}
