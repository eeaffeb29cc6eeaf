using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Input image name collection
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    // ReSharper disable InconsistentNaming
    public class InputImageNames: TransformNamesBase
    // ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// The unique Id of the additional ID restricting parameter which is
        /// available (and useful) only in the case that there is only a single
        /// image in the list, and thus no question as to which image it corresponds
        /// to.
        /// </summary>
        public const string RestrictInputImageToModuleInputsId = "RestrictToModuleInputs";
        ///<summary>
        /// Initializes a new instance of the <see cref="InputImageNames"/> class.
        /// </summary>
        public InputImageNames()
            : base("inputImageNames", UserStrings.InputImageNameDescriptionFormat)
        {
        }

        /// <summary>
        /// Adds a name to the collection using the default value.
        /// </summary>
        /// <param name="id">The unique identifier.</param>
        /// <param name="displayName">The basic name of the item.</param>
        /// <param name="transformDisplayName">The display name of the transform.</param>
        public void AddName(string id, string displayName, string transformDisplayName)
        {
            // The displayName is passed twice, so it fills both base arguments that follow the id.
            AddName(id, displayName, displayName, transformDisplayName);
        }

        /// <summary>
        /// Creates and adds an parameter that will allow the user to select from other
        /// image sources as the input for this name.
        /// </summary>
        /// <remarks>This virtual method exists because the additional input, if present, is
        /// not part of the base input name collection, and we need a way to add it with
        /// the parameter name elements.</remarks>
        public virtual void AddAdditionalInput()
        { 
        }
    }
}
