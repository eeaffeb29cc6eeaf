/*
 * Pairs a mask name with one or more image names under display captions, and tracks whether an
 * image may be removed. The constructor needs non-blank captions and non-null parameters, and
 * seeds the list with one image. AddImage and RemoveImage recompute the flag after each change, so
 * it is true only while more than one image is held.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class MaskImagePairInfo
	{
		public string MaskCaption { get; private set; }
		public string ImageCaption { get; private set; }

		private const string RemoveImageAvailableId = "RemoveImageAvailable";
		public ValueParameter<bool> RemoveImageAvailable { get; private set; }

		public ValueParameter<string> MaskName { get; private set; }

		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public ObservableCollection<ValueParameter<string>> ImageNames { get; private set; }

		public MaskImagePairInfo(string maskCaption, ValueParameter<string> inputMaskName, string imageCaption, ValueParameter<string> inputImageName)
		{
			if (maskCaption == null)
				throw new ArgumentNullException("maskCaption");
			if (string.IsNullOrWhiteSpace(maskCaption))
				throw new ArgumentException("Cannot be whitespace.", "maskCaption");

			if (inputMaskName == null)
				throw new ArgumentNullException("inputMaskName");

			if (imageCaption == null)
				throw new ArgumentNullException("imageCaption");
			if (string.IsNullOrWhiteSpace(imageCaption))
				throw new ArgumentException("Cannot be whitespace.", "imageCaption");

			if (inputImageName == null)
				throw new ArgumentNullException("inputImageName");

			MaskCaption = maskCaption;
			MaskName = inputMaskName;
			ImageCaption = imageCaption;
			ImageNames = new ObservableCollection<ValueParameter<string>> { inputImageName };
			// Starts false because the list holds exactly one image at this point.
			RemoveImageAvailable = ValueParameter<bool>.Create(null, RemoveImageAvailableId, string.Empty, string.Empty, false);
		}

		private void _UpdateRemoveImageAvailable()
		{
			// After one AddImage the count is 2 and the flag turns true; one RemoveImage brings it
			// back to 1 and false.
			RemoveImageAvailable.SetValue(ImageNames.Count > 1);
		}

		public void AddImage(ValueParameter<string> image)
		{
			ImageNames.Add(image);
			_UpdateRemoveImageAvailable();
		}

		public void RemoveImage(ValueParameter<string> image)
		{
			// Throws only for the sole remaining image; a different image with a count of 1 is not
			// found by Remove, leaving the list unchanged.
			if (ImageNames.Count == 1 && ImageNames[0] == image)
				throw new InvalidOperationException("Cannot remove the last image of the pair.");

			ImageNames.Remove(image);
			_UpdateRemoveImageAvailable();
		}
	}
}
