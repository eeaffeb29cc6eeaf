using System.ComponentModel;
using System.Drawing;

namespace BelleRo.Utilities.Parameters.Windows
{
    /// <summary>
    /// A parameter suite that holds one colour. The colour is kept as an ARGB integer parameter,
    /// so it is saved and restored with the suite.
    /// </summary>
    public class ColorSuite : ParameterSuite
    {
        private const string _ArgbID = "Argb";

        public ColorSuite(string id, string displayName, Color defaultColor)
            : base(id, displayName)
        {
            Argb = ValueParameter<int>.Create(this, _ArgbID, displayName, displayName, defaultColor.ToArgb());
            PropertyChanged += _HandleArgbChanged;
        }

        public ValueParameter<int> Argb { get; private set; }

        /// <summary>
        /// Gets or sets the colour; a change is raised as "DrawingColor".
        /// </summary>
        public Color DrawingColor
        {
            get { return Color.FromArgb(Argb.GetValue()); }
            set { Argb.SetValue(value.ToArgb()); }
        }

        /// <summary>
        /// Marks the colour to be saved with the suite, or not.
        /// </summary>
        public void SetIsPersistent(bool newValue)
        {
            Argb.SetIsPersistent(newValue);
        }

        private void _HandleArgbChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _ArgbID)
            {
                RaisePropertyChangedEvent("DrawingColor");
            }
        }
    }
}
