/*
 * Serves a fixed catalog of three axis types: evenly spaced, separated and XY series. They are
 * built once in the static constructor and shared by every factory instance. Each type is wrapped
 * in an AxisTypeDetails with interval 1, and every lookup searches that list. The default is the
 * evenly spaced entry, and a name lookup falls back to it when no name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.ViewController
{
    public class AxisTypeFactory : IAxisTypeFactory
    {
        /// <summary>
        /// Static singletons, so any caller comparing axis types by reference gets the same
        /// objects.
        /// </summary>
        private static readonly IAxisType EvenlySpaced;
        private static readonly IAxisType Seperated;
        private static readonly IAxisType XPositioned;

        private class EvenlySpacedAxis : IAxisType
        {
            public EvenlySpacedAxis()
            {
                // Name is the runtime class name, such as "EvenlySpacedAxis", and this is the
                // string GetAxisType matches against.
                this.Name = this.GetType().Name;
            }

            public string Name { get; set; }

            public string DisplayName => Properties.Resources.EvenlySpacedAxis;

            public string Description => Properties.Resources.EvenlySpacedAxisDescription;

            /// <summary>
            /// Intervals are disabled for this type and the separated type; only the XY series type
            /// enables them.
            /// </summary>
            public bool IsIntervalsEnabled => false;
        }

        private class SeparatedAxis : IAxisType
        {
            public SeparatedAxis()
            {
                this.Name = this.GetType().Name;
            }

            public string Name { get; set; }

            public string DisplayName => Properties.Resources.SeparatedAxis;

            public string Description => Properties.Resources.SeparatedAxisDescription;

            public bool IsIntervalsEnabled => false;
        }

        private class XYSeriesAxis : IAxisType
        {
            public XYSeriesAxis()
            {
                this.Name = this.GetType().Name;
            }

            public string Name { get; set; }

            public string DisplayName => Properties.Resources.XYSeriesAxis;

            public string Description => Properties.Resources.XYSeriesAxisDescription;

            public bool IsIntervalsEnabled => true;
        }

        /// <summary>
        /// Runs once before first use, and fills the list in the order that GetAxisTypes returns
        /// it.
        /// </summary>
        static AxisTypeFactory()
        {
            EvenlySpaced = new EvenlySpacedAxis();
            Seperated = new SeparatedAxis();
            XPositioned = new XYSeriesAxis();

            var axisDetails = new List<IAxisDetails>();

            axisDetails.Add(new AxisTypeDetails(AxisTypeFactory.EvenlySpaced));
            axisDetails.Add(new AxisTypeDetails(AxisTypeFactory.Seperated));
            axisDetails.Add(new AxisTypeDetails(AxisTypeFactory.XPositioned));

            AxisDetails = axisDetails;
        }

        /// <summary>
        /// Gets the default axis details.
        /// </summary>
        /// <returns></returns>
        public IAxisDetails GetDefaultAxisDetails()
        {
            // Single throws if zero or several entries hold an EvenlySpacedAxis; the static
            // constructor adds exactly one.
            IAxisDetails result = AxisDetails.Single(x => x.AxisType.GetType() == typeof(EvenlySpacedAxis));

            return result;
        }

        /// <summary>
        /// Gets the default axis Type.
        /// </summary>
        /// <returns></returns>
        public IAxisType GetDefaultAxisType()
        {
            IAxisType result = AxisDetails.Single(x => x.AxisType.GetType() == typeof(EvenlySpacedAxis)).AxisType;

            return result;
        }

        /// <summary>
        /// Gets the type of the axis.
        /// </summary>
        /// <param name="axisTypeName">Name of the axis type.</param>
        /// <returns></returns>
        public IAxisType GetAxisType(string axisTypeName)
        {
            // The names are distinct class names, so Single finds one match whenever Any does. For
            // example, "SeparatedAxis" returns the separated instance, while "Separated" or null
            // returns the evenly spaced default.
            IAxisType result = AxisDetails.Any(x => x.AxisType.Name == axisTypeName) ?
                AxisDetails.Single(x => x.AxisType.Name == axisTypeName).AxisType : GetDefaultAxisType();

            return result;
        }

        private static readonly List<IAxisDetails> AxisDetails;

        /// <summary>
        /// Gets the axis types.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IAxisType> GetAxisTypes()
        {
            // A lazy projection over the shared list that yields the same instances each time it
            // is enumerated.
            return AxisDetails.Select(x => x.AxisType);
        }
    }
}
