namespace BelleRo.ImageAnalysis.Transforms
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Transforms;

    /// <summary>
    /// This input parameter list defines parameters for the select image transform.  An indirect way
    /// is used to set the input parameters for this transform.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SelectImageInputParameters : InputParametersBase
    {
        /// <summary>
        /// Gets a parameter that specifies the location to be selected
        /// </summary>
        public PlaneSpecifier SpecifiedLocation
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the SelectImageInputParameters class
        /// </summary>
        public SelectImageInputParameters()
        {
            // The specifier is kept in a property so Run can resolve it without looking it up by
            // name.
            this.SpecifiedLocation = new PlaneSpecifier();

            // Registering the specifier puts it in the parameter list, so it is stored with the
            // other parameters.
            this.AddParameter(this.SpecifiedLocation);
        }
    }
}
