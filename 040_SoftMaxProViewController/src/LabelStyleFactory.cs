using System.Collections.Generic;
using System.Linq;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Factory Object of LabelStyles for <see cref="DocumentModel.MDTF.AxisV2"/>
    /// </summary>
    public class LabelStyleFactory : ILabelStyleFactory
    {
        #region Fields
        /// <summary>
        /// Shared static instances, so the same style object is always returned and styles can be
        /// compared by reference.
        /// </summary>
        private static readonly IAxisLabelStyle Horizontal = new HorizontalLabelStyle();
        private static readonly IAxisLabelStyle Vertical = new VerticalLabelStyle();
        private static readonly IAxisLabelStyle Inclined = new InclinedLabelStyle();
        /// <summary>
        /// Each style appears exactly once; the Single lookups below throw if a type or Name is
        /// duplicated or missing.
        /// </summary>
        private static readonly List<IAxisLabelDetails> LabelStyleDetails = new List<IAxisLabelDetails>
        {
            new AxisLabelDetails(Horizontal),
            new AxisLabelDetails(Vertical),
            new AxisLabelDetails(Inclined)
        };
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the list of <see cref="IAxisLabelStyle"/> 
        /// </summary>
        /// <returns>list of <see cref="IAxisLabelStyle"/> </returns>
        public IEnumerable<IAxisLabelStyle> GetAxisLabelStyles()
        {
            // Yields the styles in list order: horizontal, vertical, inclined.
            return LabelStyleDetails.Select(x => x.LabelStyle);
        }

        /// <summary>
        /// Gets the default <see cref="IAxisLabelStyle"/>
        /// </summary>
        /// <returns>the default <see cref="IAxisLabelStyle"/>, i.e. inclined labels</returns>
        public IAxisLabelStyle GetDefaultLabelStyle()
        {
            {
                // Matches on the exact runtime type, so a subclass of InclinedLabelStyle would not
                // be found.
                return LabelStyleDetails.Single(x => x.LabelStyle.GetType() == typeof(InclinedLabelStyle)).LabelStyle;
            }
        }

        /// <summary>
        /// Gets the default <see cref="IAxisLabelDetails"/>
        /// </summary>
        /// <returns>Returns the axis label details for default label style i.e. inclined labels</returns>
        public IAxisLabelDetails GetDefaultAxisLabelDetails()
        {
            return LabelStyleDetails.Single(x => x.LabelStyle.GetType() == typeof(InclinedLabelStyle));
        }

        /// <summary>
        /// Gets editable <see cref="IAxisLabelStyle"/>
        /// </summary>
        /// <returns>the editable <see cref="IAxisLabelStyle"/>, i.e. horizontal labels</returns>
        public IAxisLabelStyle GetEditableLabelStyle()
        {
            {
                return LabelStyleDetails.Single(x => x.LabelStyle.GetType() == typeof(HorizontalLabelStyle)).LabelStyle;
            }
        }

        /// <summary>
        /// Gets <see cref="IAxisLabelStyle"/> for the given labelStyleName
        /// </summary>
        /// <returns>the matching <see cref="IAxisLabelStyle"/>, or the default one</returns>
        public IAxisLabelStyle GetLabelStyle(string labelStyleName)
        {
            // Names are the class names set in each constructor, so a stored name only matches if
            // the class keeps its name.
            if (LabelStyleDetails.Any(x => x.LabelStyle.Name == labelStyleName))
            {
                // Single throws if two styles share a Name, which the distinct class names rule
                // out.
                return LabelStyleDetails.Single(x => x.LabelStyle.Name == labelStyleName).LabelStyle;
            }

            // Return Inclined, if the selected label name is any other style
            return GetDefaultLabelStyle();
        }
        #endregion

        #region Private Classes
        private class HorizontalLabelStyle : IAxisLabelStyle
        {
            public HorizontalLabelStyle()
            {
                // The type name serves as a language-independent key, while DisplayName carries
                // the localized text.
                Name = GetType().Name;
            }
            public string Name { get; set; }

            public string DisplayName => Properties.Resources.HorizontalLabelStyle;

            public bool IsInclinationAngleEnabled => false;
        }

        private class VerticalLabelStyle : IAxisLabelStyle
        {
            public VerticalLabelStyle()
            {
                Name = GetType().Name;
            }
            public string Name { get; set; }

            public string DisplayName => Properties.Resources.VerticalLabelStyle;

            public bool IsInclinationAngleEnabled => false;
        }

        private class InclinedLabelStyle : IAxisLabelStyle
        {
            public InclinedLabelStyle()
            {
                Name = GetType().Name;
            }
            public string Name { get; set; }

            public string DisplayName => Properties.Resources.InclinedLabelStyle;

            /// <summary>
            /// Only the inclined style lets the user set an inclination angle.
            /// </summary>
            public bool IsInclinationAngleEnabled => true;
        }
        #endregion
    }
}
