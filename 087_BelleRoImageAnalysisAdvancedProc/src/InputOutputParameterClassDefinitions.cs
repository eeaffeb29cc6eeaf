namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    /// <summary>
    /// Stands for a transform with no user-set input parameters.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    class NoInputParameters : InputParametersBase 
    {
    }
    
    /// <summary>
    /// The definition class that represents a single input mask.
    /// </summary>
    [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SingleInputMaskName : InputMaskNames
    {
        #region [Constants]
        private const string _sourceId = "Source Mask";
        #endregion

        #region [Constructors]
        public SingleInputMaskName(string transformDisplayName)
        {
            // The id "Source Mask" is used both as the parameter id and as its name; only the
            // display name changes between the two constructors.
            this.AddName(_sourceId, TransformBase.DefaultSourceMaskName, _sourceId, transformDisplayName);
        }

        public SingleInputMaskName(string inputMaskDisplayName, string transformDisplayName)
        {
            this.AddName(_sourceId, inputMaskDisplayName, _sourceId, transformDisplayName);
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// Gets the source mask's parameter.
        /// </summary>
        public ValueParameter<string> SourceMask
        {
            // The mask is always the first and only entry added by the constructors.
            get { return this[0]; }
        }
        #endregion
    }

    /// <summary>
    /// The definition class that represents a single output mask.
    /// </summary>
    [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SingleOutputMaskName : OutputMaskNames
    {
        #region [Constants]
        private const string _resultId = "Result Mask";
        #endregion

        #region [Constructors]
         /// <summary>
        /// Initializes a new instance of the SingleOutputMaskName class.
        /// </summary>
        /// <param name="transformDisplayNameAndDefaultOutputName">The transform's display name and the default name of the output.</param>
        public SingleOutputMaskName(string transformDisplayNameAndDefaultOutputName)
        {
            // The given name is both the default output name and the transform display name.
            this.AddName(
                    _resultId,
                    TransformBase.DefaultResultMaskName,
                    transformDisplayNameAndDefaultOutputName,
                    transformDisplayNameAndDefaultOutputName);
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// Gets the result mask's parameter.
        /// </summary>
        public ValueParameter<string> ResultMask
        {
            get { return this[0]; }
        }
        #endregion
    }

    /// <summary>
    /// Definition class to represent multiple the input image names.
    /// </summary>
    [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MultipleInputImageNames : InputImageNames
    {
        public MultipleInputImageNames(IEnumerable<string> displayNames, string transformDisplayName)
        {
            int i = 1;
            foreach (string displayName in displayNames)
            {
                // Ids are numbered from 1, for example the default source image name followed by
                // "1", "2" and so on, in the order of displayNames.
                string targetId = string.Format(CultureInfo.InvariantCulture, TransformBase.DefaultSourceImageName + "{0}", i++);
                this.AddName(targetId, displayName, transformDisplayName);
            }
        }
    }
}
