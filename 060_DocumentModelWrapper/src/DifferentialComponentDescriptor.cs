using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// One component of a differential function: its initial value, its derivative, the
    /// derivative of its Jacobian by x, and one Jacobian formula for each component.
    /// </summary>
    public class DifferentialComponentDescriptor
    {
        public string mF0Formula;
        public string mdFdXFormula;
        public string mdJdXFormula;
        public string[] mJFormulas;

        public DifferentialComponentDescriptor()
        {
            mF0Formula = string.Empty;
            mdFdXFormula = string.Empty;
            mdJdXFormula = string.Empty;
            mJFormulas = new string[0];
        }

        public DifferentialComponentDescriptor(DifferentialComponentDescriptor other)
        {
            mF0Formula = other.mF0Formula;
            mdFdXFormula = other.mdFdXFormula;
            mdJdXFormula = other.mdJdXFormula;
            mJFormulas = (string[])other.mJFormulas.Clone();
        }

        public string F0Formula
        {
            get { return mF0Formula; }
            set { mF0Formula = value; }
        }

        public string dFdXFormula
        {
            get { return mdFdXFormula; }
            set { mdFdXFormula = value; }
        }

        public string dJdXFormula
        {
            get { return mdJdXFormula; }
            set { mdJdXFormula = value; }
        }

        public string[] JFormulas
        {
            get { return mJFormulas; }
            set { mJFormulas = value; }
        }

        /// <summary>
        /// Resizes the Jacobian row to the given number of components; new formulas are empty.
        /// </summary>
        internal void SetNumComponents(int numComponents)
        {
            string[] formulas = new string[numComponents];
            for (int i = 0; i < numComponents; i++)
            {
                formulas[i] = (i < mJFormulas.Length) ? mJFormulas[i] : string.Empty;
            }
            mJFormulas = formulas;
        }
    }
}
