using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// A user-defined (implicit) curve-fit function: a name and one formula.
    /// </summary>
    public class FunctionDescriptor
    {
        public FunctionDescriptor(string name)
        {
            Name = name;
            Formula = string.Empty;
        }

        /// <summary>
        /// Copies the formula of another descriptor under a new name; the copy is not in use.
        /// </summary>
        public FunctionDescriptor(string name, FunctionDescriptor other)
        {
            Name = name;
            Formula = other.Formula;
        }

        public string Name { get; set; }

        public string Formula { get; set; }

        /// <summary>
        /// Whether a plot or graph of the document fits with this function, which then cannot be
        /// deleted.
        /// </summary>
        public bool InUse()
        {
            return mInUse;
        }

        internal bool mInUse;
    }
}
