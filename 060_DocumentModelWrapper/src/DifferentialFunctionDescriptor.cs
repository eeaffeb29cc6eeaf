using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// A user-defined curve-fit function given by a system of differential equations: the start
    /// x, one descriptor per component, and the component whose value is fitted.
    /// </summary>
    public class DifferentialFunctionDescriptor
    {
        public DifferentialFunctionDescriptor(string name, int numComponents)
        {
            Name = name;
            X0Formula = string.Empty;
            DifferentialComponentDescriptors = new DifferentialComponentDescriptor[0];
            NumComponents = numComponents;
        }

        /// <summary>
        /// Copies every formula and setting of another descriptor under a new name; the copy is
        /// not in use.
        /// </summary>
        public DifferentialFunctionDescriptor(string name, DifferentialFunctionDescriptor other)
        {
            Name = name;
            X0Formula = other.X0Formula;
            ReferenceComponentIndex = other.ReferenceComponentIndex;
            UseStiffIntegration = other.UseStiffIntegration;
            DifferentialComponentDescriptors = new DifferentialComponentDescriptor[other.DifferentialComponentDescriptors.Length];
            for (int i = 0; i < DifferentialComponentDescriptors.Length; i++)
            {
                DifferentialComponentDescriptors[i] = new DifferentialComponentDescriptor(other.DifferentialComponentDescriptors[i]);
            }
        }

        /// <summary>
        /// The largest number of components the native differential fit supports.
        /// </summary>
        public static int GetMaxComponents()
        {
            return (int)Module1.GetDifferentialMaxComponents();
        }

        public string Name { get; set; }

        public string X0Formula { get; set; }

        public int ReferenceComponentIndex { get; set; }

        public bool UseStiffIntegration { get; set; }

        public DifferentialComponentDescriptor[] DifferentialComponentDescriptors { get; set; }

        /// <summary>
        /// Setting the count resizes the component list and each component's Jacobian row; the
        /// formulas of the components kept stay as they were.
        /// </summary>
        public int NumComponents
        {
            get { return DifferentialComponentDescriptors.Length; }
            set
            {
                DifferentialComponentDescriptor[] components = new DifferentialComponentDescriptor[value];
                for (int i = 0; i < value; i++)
                {
                    components[i] = (i < DifferentialComponentDescriptors.Length) ? DifferentialComponentDescriptors[i] : new DifferentialComponentDescriptor();
                    components[i].SetNumComponents(value);
                }
                DifferentialComponentDescriptors = components;
                if (ReferenceComponentIndex >= value)
                {
                    ReferenceComponentIndex = value - 1;
                }
            }
        }

        public bool InUse()
        {
            return mInUse;
        }

        internal bool mInUse;
    }
}
