using System.Windows;

namespace BelleRo.Controls.Charts
{
    // Container for data relating to the goodness of fitting two objects
    //  together.  The lower the fit value the better the fit.
    struct FitData
    {
        /// <summary>
        /// Lower is better; FitSearch stores squared pixel distance here.
        /// </summary>
        public double FitValue { get; private set; }

        readonly Point _location;

        public Point Location
        {
            get { return _location; }
        }

        public FitData(double fitValue, Point location)
            : this()
        {
            this.FitValue = fitValue;
            _location = location;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FitData))
            {
                return false;
            }

            FitData data = (FitData)obj;

            // Both the fit value and the location must match for two FitData values to be equal.
            return data == this;
        }

        public override int GetHashCode()
        {
            // All types should override GetHashCode if Equals is overridden.
            // GetHashCode is used to compare keys in a collection.  This value
            // does not need be unique but it is good practice.
            return base.GetHashCode();
        }

        public static bool operator ==(FitData fitData1, FitData fitData2)
        {
            return ((fitData1.FitValue == fitData2.FitValue) && (fitData1._location == fitData2._location));
        }

        public static bool operator !=(FitData mySizeA, FitData mySizeB)
        {
            return !(mySizeA == mySizeB);
        }
    }
}
