/*
 * Describes one kind of control: its display alias, formula acronym, color, category, a limit on
 * groups, and flags for multi-layout, multi-fix and advanced placement. The constructor turns raw
 * values, a color name and an integer category, into typed properties. System.ComponentModel
 * attributes decide which properties a property browser shows, describes or locks. Setting Acronym
 * also overwrites TypeName, so the two stay linked.
 */
namespace Apex.Extensibility
{
    using System.Drawing;
    using System.ComponentModel;
    using System;
    using Apex.Extensibility.Layouts;

    [Serializable]
    public class ApplicationControl
    {
        private string _name;
        private string _typeName;
        private Color _color;
        private IdentifierCategories _type;
        private string _acronym;
        private int _maxNumber;
        private bool _onMultiLayout;
        private bool _onMultiFix;
        private bool _advControl;
        private string _advGroup = string.Empty;

        public ApplicationControl(string typeName, string acronym, string alias, string color,
                                  int ctrlType, int maxNumbers,
                                  bool onMultiLayout, bool onMultiFix, bool advanced, string advGroup)
        {
            // Acronym is set a few lines below and overwrites TypeName, so after construction
            // TypeName holds the adjusted acronym, not typeName.
            TypeName = typeName;
            Alias = alias;
            // Color.FromName does not throw on a name it does not recognise; it returns a color
            // that is not a known color.
            Color = Color.FromName(color);
            // The integer is cast without a range check, so a value outside the defined categories
            // is stored as it is.
            Type = (IdentifierCategories)ctrlType;
            Acronym = acronym;
            MaxNumbers = maxNumbers;
            OnMultiFix = onMultiFix;
            OnMultiLayout = onMultiLayout;
            AdvancedControl = advanced;
            AdvancedGroup = advGroup;
        }

        [Description("Enter the Alias Name of this Control")]
        public string Alias
        {
            get { return _name; }
            set { _name = value; }
        }

        [Description("Enter the Acronym of this Control. The Acronym is used in Formulas")]
        public string Acronym
        {
            get { return _acronym; }
            set
            {
                // A "_" is appended when the last character sorts below 'A', which covers digits,
                // space and most punctuation. For example, "T1" becomes "T1_", while "Temp" and
                // "t" stay unchanged. Null and empty values are stored as they are.
                if ((value != null) && (!value.Equals(string.Empty)))
                    if (value[value.Length - 1] < 65) // 65 corresponds to 'A' in ASCII;
                        value += "_";
                _acronym = value;
                _typeName = _acronym;
            }
        }


        [Browsable(false)]
        public string AdvancedGroup
        {
            get { return _advGroup; }
            set { _advGroup = value; }
        }

        [Browsable(false)]
        public bool AdvancedControl
        {
            get { return _advControl; }
            set { _advControl = value; }
        }

        [Browsable(false)]
        public bool OnMultiLayout
        {
            get { return _onMultiLayout; }
            set { _onMultiLayout = value; }
        }

        [Browsable(false)]
        public bool OnMultiFix
        {
            get { return _onMultiFix; }
            set { _onMultiFix = value; }
        }

        [Browsable(false)]
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        [Description("Select Color of this Control")]
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [ReadOnly(true)]
        public IdentifierCategories Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [Description("Enter the maximum number of groups of this Control.")]
        public int MaxNumbers
        {
            // A stored zero reads as 9999, so callers never see zero here; any other value,
            // negatives included, is returned as stored.
            get { if (_maxNumber == 0) return 9999; return _maxNumber; }
            set { _maxNumber = value; }
        }
    }
}
