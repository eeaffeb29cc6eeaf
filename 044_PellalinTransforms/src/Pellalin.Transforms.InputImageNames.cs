/*
 * Holds the image-name parameters for a transform. Slot 0 is the segmentation image, added at
 * construction, and further inputs are appended on demand under generated names. Each appended
 * parameter is also tracked in AdditionalInputs, so its position in that list matches the number
 * in its name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class PellalinInputImageNames : InputImageNames
    {
        public const string SegmentationImageId = "TL Image";
        private const string _AdditionalInput = "Additional Input {0}";
        public ValueParameter<string> SegmentationImage { get { return this[0]; } }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IList<ValueParameter<string>> AdditionalInputs { get; private set; }

        /// <summary>
        /// Uses the invariant culture so the number formats the same everywhere; for example, 2
        /// gives "Additional Input 2".
        /// </summary>
        public static string GetAdditionalInputName(int additionalIndex)
        {
            return string.Format(CultureInfo.InvariantCulture, _AdditionalInput, additionalIndex);
        }

        public override void AddAdditionalInput()
        {
            // Numbering starts from the current count, so the first extra input is 0. AddName
            // appends, which is why the new parameter is taken from the last index.
            string additionalInputName = GetAdditionalInputName(this.AdditionalInputs.Count);
            this.AddName(additionalInputName, TransformBase.DefaultSourceImageName, additionalInputName, UserStrings.TLCountCellsDisplayName);
            var addedValueParameter = this[this.Count - 1];
            this.AdditionalInputs.Add(addedValueParameter);
        }

        internal PellalinInputImageNames(string transformDisplayName)
        {
            this.AdditionalInputs = new List<ValueParameter<string>>();

            this.AddName(SegmentationImageId, TransformBase.DefaultSourceImageName, SegmentationImageId, transformDisplayName);
        }
    }
}
