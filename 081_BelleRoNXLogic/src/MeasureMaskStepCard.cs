/*
 * Builds the editing card for a mask-measurement step, where the step's input mask names, input
 * image names and feature-grouping values are parallel lists indexed together. The constructor
 * splits them into one objects pair, starting at entry 0, and a series of feature pairs, each
 * covering a contiguous block of entries whose masks share the block's first mask value. The add
 * and remove commands insert or delete at the same index in all three lists and update the pair
 * objects, keeping the objects block first and the feature blocks in FeaturePairs order. Mask-name
 * edits are copied through their block on a later dispatcher turn, and Close detaches the change
 * handlers the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
{
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class MeasureMaskStepCard : StepCard
   {
      #region Class Data Members and Properties

      private const string _addMaskImagePairID = "AddMaskChannel";
      private const string _removeMaskImagePairID = "RemoveMaskChannel";
      private const string _addFeatureGroupID = "AddFeatureGroup";
      private const string _removeFeatureGroupID = "RemoveFeatureGroup";

      /// <summary>
      /// Patterns for generated IDs; the counter filling {0} starts at 1, giving for example
      /// InputImage1 and InputFeatureMask1.
      /// </summary>
      private const string _inputImageIdPattern = "InputImage{0}";
      private const string _inputMaskIdPattern = "InputFeatureMask{0}";

      /// <summary>
      /// Gets the input parameters.
      /// </summary>
      /// <value>The input parameters.</value>
      public ParameterSuite InputParameters { get; private set; }

      /// <summary>
      /// Gets the objects pair.
      /// </summary>
      /// <value>The objects pair.</value>
      public MaskImagePairInfo ObjectsPair { get; private set; }

      /// <summary>
      /// Gets the feature pairs.
      /// </summary>
      /// <value>The feature pairs.</value>
      public ObservableCollection<MaskImagePairInfo> FeaturePairs { get; private set; }

      /// <summary>
      /// Gets the add mask image pair command.
      /// </summary>
      /// <value>The add mask image pair command.</value>
      public CommandParameter AddMaskImagePair { get; private set; }

      /// <summary>
      /// Gets the remove mask image pair command.
      /// </summary>
      /// <value>The remove mask image pair command.</value>
      public CommandParameter RemoveMaskImagePair { get; private set; }

      /// <summary>
      /// Gets the add feature group command.
      /// </summary>
      /// <value>The add feature group command.</value>
      public CommandParameter AddFeatureGroup { get; private set; }

      /// <summary>
      /// Gets the remove feature group command.
      /// </summary>
      /// <value>The remove feature group command.</value>
      public CommandParameter RemoveFeatureGroup { get; private set; }

      #endregion
      #region Initialization

      /// <summary>
      /// Initializes a new instance of the <see cref="MeasureMaskStepCard"/> class.
      /// </summary>
      /// <param name="stepParameters">The step parameters.</param>
      /// <param name="stepNumber">The step number.</param>
      public MeasureMaskStepCard(CustomAnalysis customAnalysis, ICustomTransformStep stepParameters, int stepNumber, string stepTitle)
         : base(customAnalysis, stepParameters, stepNumber, false, stepTitle)
      {
         CanExpand = false;
         TargetTab = StepCardTab.MeasureMask;

         var inputImages = StepParameters.StepSettings.InputImageNames;
         var inputMasks = StepParameters.StepSettings.InputMaskNames;

         // Only the ValueParameter members of the step's input parameters are shown; other
         // parameter kinds are dropped by InputParametersDisplaySuite.
         InputParameters = new InputParametersDisplaySuite(StepParameters.StepSettings.InputParameters);

         // The objects pair takes entry 0 of both lists, so at least one image and one mask name
         // are needed; this runs before the count check below.
         ObjectsPair = new MaskImagePairInfo(UserStrings.MeasureMaskCardObjectMaskCaption, inputMasks[0],
            UserStrings.MeasureMaskCardImageCaption, inputImages[0]);
         FeaturePairs = new ObservableCollection<MaskImagePairInfo>();

         AddMaskImagePair = CommandParameter.Create(this, _addMaskImagePairID, string.Empty,
            UserStrings.CustomAnalysisAddMaskImagePairDescription, _AddMaskImagePair);
         RemoveMaskImagePair = CommandParameter.Create(this, _removeMaskImagePairID, string.Empty,
            UserStrings.CustomAnalysisRemoveMaskImagePairDescription, _RemoveMaskImagePair);
         AddFeatureGroup = CommandParameter.Create(this, _addFeatureGroupID,
            UserStrings.CustomAnalysisAddFeatureGroupDisplayName, UserStrings.CustomAnalysisAddFeatureGroupDescription,
            _AddFeatureGroup);
         RemoveFeatureGroup = CommandParameter.Create(this, _removeFeatureGroupID,
            UserStrings.CustomAnalysisRemoveFeatureGroupDisplayName,
            UserStrings.CustomAnalysisRemoveFeatureGroupDescription, _RemoveFeatureGroup);

         // Every later index is applied to both lists at once, so lists of different lengths are
         // rejected.
         if (inputImages.Count != inputMasks.Count)
            throw new ArgumentException("Invalid measure mask transform parameters");

         // Grouping runs before the handlers are attached, so change events from the mask values
         // it writes are not handled.
         _InitializePairInfo();

         inputImages.ValuePropertyChanged += _HandleInputNameChanged;
         inputMasks.ValuePropertyChanged += _HandleInputNameChanged;
         _UpdateDataset();
      }

      /// <summary>
      /// Walks entries 1 to count-1 and compares each grouping value with the previous one: an
      /// equal value extends the current pair, a different one starts a new feature pair. Example:
      /// groupings [-1,-1,0,0,1] give ObjectsPair entries 0 and 1, a first feature pair with
      /// entries 2 and 3, and a second with entry 4. Entries added to a pair get that pair's mask
      /// value. Without MeasureMaskInputParametersBase only entry 0 is placed in a pair.
      /// </summary>
      private void _InitializePairInfo()
      {
         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         var inputImages = StepParameters.StepSettings.InputImageNames;

         var inputParams = StepParameters.StepSettings.InputParameters as MeasureMaskInputParametersBase;
         if (inputParams == null)
            return;

         var collectionParameter = inputParams.FeatureGrouping;
         var previousFeatureGroup = collectionParameter[0];

         MaskImagePairInfo pair = ObjectsPair;
         var count = inputMasks.Count;
         for (int i = 1; i < count; i++)
         {
            var featureGroup = collectionParameter[i];

            if (previousFeatureGroup == featureGroup)
            {
               pair.AddImage(inputImages[i]);
               inputMasks[i].SetValue(pair.MaskName.GetValue());
            }
            else
            {
               pair = new MaskImagePairInfo(UserStrings.MeasureMaskCardFeatureMaskCaption, inputMasks[i],
                  UserStrings.MeasureMaskCardImageCaption, inputImages[i]);
               FeaturePairs.Add(pair);
               previousFeatureGroup = featureGroup;
            }
         }
      }

      /// <summary>
      /// Detaches the handlers attached in the constructor before base cleanup; otherwise the name
      /// collections keep referencing and calling this card.
      /// </summary>
      public override void Close()
      {
         var inputImages = StepParameters.StepSettings.InputImageNames;
         var inputMasks = StepParameters.StepSettings.InputMaskNames;

         inputImages.ValuePropertyChanged -= _HandleInputNameChanged;
         inputMasks.ValuePropertyChanged -= _HandleInputNameChanged;

         base.Close();
      }

      #endregion Initialization
      #region Input parameters display suite

      private class InputParametersDisplaySuite : ParameterSuite
      {
         public InputParametersDisplaySuite(IEnumerable<IParameterBase> parameters)
            : base("MeasureMaskInputParameters")
         {
            foreach (var parameter in parameters.OfType<ValueParameter>())
               AddParameter(parameter);
         }
      }

      #endregion Input parameters display suite
      #region Event Handlers

      /// <summary>
      /// Any image or mask name change marks the step modified, but only changes in the step's
      /// current mask-name collection are propagated. The propagation is queued with
      /// AppContext.BeginInvoke, so it writes the other masks after this notification has returned
      /// rather than inside it.
      /// </summary>
      private void _HandleInputNameChanged(object sender, ValuePropertyChangedEventArgs e)
      {
         StepParameters.HasBeenModified.SetValue(true);

         var masks = sender as InputMaskNames;
         if (masks == null || !ReferenceEquals(masks, StepParameters.StepSettings.InputMaskNames))
            return;

         var name = masks[e.ParameterId];
         if (name == null)
            return;

         AppContext.BeginInvoke(new Action(() => _UpdateMaskNames(name)));
      }

      #endregion Event Handlers
      #region Utility methods

      private void _UpdateDataset()
      {
         RebuildDatasetIfInserted();
         StepParameters.HasBeenModified.SetValue(true);
      }

      /// <summary>
      /// Only a pair's own MaskName, its first mask, drives propagation; an edit to a later mask in
      /// a block matches no pair and changes nothing else.
      /// </summary>
      private void _UpdateMaskNames(ValueParameter<string> name)
      {
         if (ReferenceEquals(ObjectsPair.MaskName, name))
         {
            _UpdatePairMaskNames(ObjectsPair, name);
            return;
         }

         foreach (var pair in FeaturePairs.Where(pairInfo => ReferenceEquals(pairInfo.MaskName, name)))
         {
            _UpdatePairMaskNames(pair, name);
         }
      }

      /// <summary>
      /// Finds the entry holding name by reference and copies its value to the next
      /// ImageNames.Count-1 entries, clipped to the list length. Example: a three-image pair whose
      /// mask is entry 2 writes entries 3 and 4. This depends on the block being contiguous and
      /// starting at the pair's mask.
      /// </summary>
      private void _UpdatePairMaskNames(MaskImagePairInfo pairInfo, ValueParameter<string> name)
      {
         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         for (int i = 0; i < inputMasks.Count; i++)
         {
            if (ReferenceEquals(inputMasks[i], name))
            {
               int end = Math.Min(inputMasks.Count, i + pairInfo.ImageNames.Count);
               for (int j = i + 1; j < end; j++)
                  inputMasks[j].SetValue(name.GetValue());

               return;
            }
         }
      }

      /// <summary>
      /// Tries counter values 1, 2, 3 and so on and stops at the first where neither ID is in use.
      /// Example: with InputImage1 and InputFeatureMask2 present, 1 and 2 are rejected and the IDs
      /// numbered 3 are returned, so a new entry's image and mask IDs share one number.
      /// </summary>
      void _GetUniqueInputMaskAndImageIds(TransformParameters parameters, out string maskName, out string imageName)
      {
         var inputImages = parameters.InputImageNames;
         var inputMasks = parameters.InputMaskNames;

         var imageNames = inputImages.Select((ValueParameter<string> name) => name.ID).ToList();
         var maskNames = inputMasks.Select((ValueParameter<string> name) => name.ID).ToList();

         string tempImageName, tempMaskName;
         int index = 1;
         do
         {
            tempImageName = string.Format(CultureInfo.InvariantCulture, _inputImageIdPattern, index);
            tempMaskName = string.Format(CultureInfo.InvariantCulture, _inputMaskIdPattern, index);
            index++;
         } while (imageNames.Contains(tempImageName) || maskNames.Contains(tempMaskName));

         maskName = tempMaskName;
         imageName = tempImageName;
      }

      /// <summary>
      /// Returns the position just past the given pair's last entry, where a new entry keeps its
      /// block contiguous. Example: ObjectsPair with 2 images and feature pairs of 1 and 3 images
      /// give 2, 3 and 6 respectively. A pair that is not found yields the total entry count, which
      /// appends.
      /// </summary>
      private int _GetAddPairIndex(MaskImagePairInfo info)
      {
         int index = ObjectsPair.ImageNames.Count;
         if (ReferenceEquals(info, ObjectsPair))
            return index;

         foreach (var pair in FeaturePairs)
         {
            index += pair.ImageNames.Count;
            if (ReferenceEquals(info, pair))
               break;
         }
         return index;
      }

      /// <summary>
      /// ObjectsPair maps to grouping value -1 and each feature pair to its position in
      /// FeaturePairs, matching what _RenumberFeatureGroupings writes.
      /// </summary>
      private int _GetPairGroupId(MaskImagePairInfo pairInfo)
      {
         return ReferenceEquals(pairInfo, ObjectsPair) ? -1 : FeaturePairs.IndexOf(pairInfo);
      }

      /// <summary>
      /// Inserts a new mask and image entry before position index, defaulting their values to the
      /// first available names or empty strings. At or past the end this is a plain add; otherwise
      /// both lists are copied, cleared and refilled in order with the new entries placed at index,
      /// since only add, remove and clear are used on them here.
      /// </summary>
      private void _AddInputsAt(int index, string maskId, string imageId)
      {
         if (index < 0)
            return;

         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         var inputImages = StepParameters.StepSettings.InputImageNames;

         string defaultMaskName = AvailableMaskNames.Count > 0 ? AvailableMaskNames[0] : string.Empty;
         string defaultImageName = AvailableImageNames.Count > 0 ? AvailableImageNames[0] : string.Empty;

         if (index >= inputMasks.Count)
         {
            inputMasks.AddName(maskId, string.Empty, defaultMaskName, string.Empty);
            inputImages.AddName(imageId, string.Empty, defaultImageName, string.Empty);

            return;
         }

         var masks = new List<ValueParameter<string>>(inputMasks);
         var images = new List<ValueParameter<string>>(inputImages);
         inputMasks.ClearNames();
         inputImages.ClearNames();
         for (int i = 0; i < masks.Count; i++)
         {
            if (i == index)
            {
               inputMasks.AddName(maskId, string.Empty, defaultMaskName, string.Empty);
               inputImages.AddName(imageId, string.Empty, defaultImageName, string.Empty);
            }

            inputMasks.AddName(masks[i]);
            inputImages.AddName(images[i]);
         }
      }

      private void _RemoveInputsAt(int index)
      {
         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         var inputImages = StepParameters.StepSettings.InputImageNames;

         if (index < 0 || index >= inputMasks.Count)
            return;

         inputMasks.RemoveName(inputMasks[index].ID);
         inputImages.RemoveName(inputImages[index].ID);
      }

      /// <summary>
      /// Keeps the grouping list parallel to the name lists; skipped when the input parameters are
      /// not MeasureMaskInputParametersBase.
      /// </summary>
      private void _AddPairMeasurementAt(int index, int featureGroup)
      {
         var inputParams = StepParameters.StepSettings.InputParameters as MeasureMaskInputParametersBase;
         if (inputParams != null)
            inputParams.AddPairMeasurementAt(index, featureGroup);
      }

      private void _RemovePairMeasurementAt(int index)
      {
         var inputParams = StepParameters.StepSettings.InputParameters as MeasureMaskInputParametersBase;
         if (inputParams != null)
            inputParams.RemovePairMeasurementAt(index);
      }

      /// <summary>
      /// Rewrites every grouping value from the current pairs: ObjectsPair entries get -1 and
      /// feature pairs 0, 1, 2 in collection order. Example: ObjectsPair with 2 images and feature
      /// pairs of 1 and 2 images give [-1,-1,0,1,1]. After a group is removed, later values would
      /// otherwise skip a number and no longer match _GetPairGroupId.
      /// </summary>
      private void _RenumberFeatureGroupings()
      {
         var inputParams = StepParameters.StepSettings.InputParameters as MeasureMaskInputParametersBase;
         if (inputParams == null)
            return;

         var collection = inputParams.FeatureGrouping;

         int index = 0;
         int featureGroup = -1;
         int end = index + ObjectsPair.ImageNames.Count;
         while (index < end)
            collection[index++] = featureGroup;

         foreach (var pair in FeaturePairs)
         {
            featureGroup++;
            end = index + pair.ImageNames.Count;
            while (index < end)
               collection[index++] = featureGroup;
         }
      }

      /// <summary>
      /// Reference search; an absent item throws ArgumentOutOfRangeException, which escapes the
      /// remove commands.
      /// </summary>
      private int _GetIndexOf(StringParameterSuite suite, ValueParameter<string> item)
      {
         for (int index = 0; index < suite.Count; index++)
         {
            if (ReferenceEquals(suite[index], item))
               return index;
         }
         throw new ArgumentOutOfRangeException("item");
      }

      private MaskImagePairInfo _GetMaskImagePairFromImage(ValueParameter<string> image)
      {
         if (ObjectsPair.ImageNames.Contains(image))
            return ObjectsPair;

         foreach (var info in FeaturePairs)
         {
            if (info.ImageNames.Contains(image))
               return info;
         }

         throw new ArgumentOutOfRangeException("image");
      }

      #endregion
      #region Command Handlers

      /// <summary>
      /// Order matters: IDs are chosen before insertion, the name entries and grouping entry go in
      /// at the same index, and only then is the new entry read back at index. The new mask takes
      /// the pair's mask value so the block keeps one mask name.
      /// </summary>
      private void _AddMaskImagePair(object obj)
      {
         var pair = obj as MaskImagePairInfo;
         if (pair == null)
            return;

         string maskId, imageId;
         _GetUniqueInputMaskAndImageIds(StepParameters.StepSettings, out maskId, out imageId);

         int index = _GetAddPairIndex(pair);
         _AddInputsAt(index, maskId, imageId);
         _AddPairMeasurementAt(index, _GetPairGroupId(pair));

         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         inputMasks[index].SetValue(pair.MaskName.GetValue());

         var inputImages = StepParameters.StepSettings.InputImageNames;
         pair.AddImage(inputImages[index]);

         _UpdateDataset();
      }

      /// <summary>
      /// The argument is the image parameter to drop; its pair is updated first, then its current
      /// position is found by reference and removed from the names and grouping.
      /// </summary>
      private void _RemoveMaskImagePair(object obj)
      {
         var image = obj as ValueParameter<string>;
         if (image == null)
            return;

         var inputImages = StepParameters.StepSettings.InputImageNames;

         var pair = _GetMaskImagePairFromImage(image);
         pair.RemoveImage(image);

         int index = _GetIndexOf(inputImages, image);
         _RemoveInputsAt(index);
         _RemovePairMeasurementAt(index);

         _UpdateDataset();
      }

      /// <summary>
      /// A new feature group starts with one entry appended at the end. FeaturePairs.Add must come
      /// first because _GetPairGroupId uses the pair's position, here Count-1, as its grouping
      /// value.
      /// </summary>
      private void _AddFeatureGroup(object obj)
      {
         var inputMasks = StepParameters.StepSettings.InputMaskNames;
         var inputImages = StepParameters.StepSettings.InputImageNames;

         string maskId, imageId;
         _GetUniqueInputMaskAndImageIds(StepParameters.StepSettings, out maskId, out imageId);

         int index = inputMasks.Count;

         _AddInputsAt(index, maskId, imageId);

         var pair = new MaskImagePairInfo(UserStrings.MeasureMaskCardFeatureMaskCaption, inputMasks[index],
            UserStrings.MeasureMaskCardImageCaption, inputImages[index]);
         FeaturePairs.Add(pair);
         _AddPairMeasurementAt(index, _GetPairGroupId(pair));

         _UpdateDataset();
      }

      /// <summary>
      /// Only a listed feature pair is accepted, so ObjectsPair cannot be removed here. Each
      /// image's position is looked up again on every pass because earlier removals shift later
      /// entries; renumbering afterwards closes the gap in grouping values.
      /// </summary>
      private void _RemoveFeatureGroup(object obj)
      {
         var pair = obj as MaskImagePairInfo;
         if (pair == null)
            throw new ArgumentException("Argument to RemoveFeatureGroup must be a MaskImagePairInfo");

         if (!FeaturePairs.Contains(pair))
            throw new ArgumentException("Cannot remove the MaskImagePairInfo since it does not exist in the collection");

         var inputImages = StepParameters.StepSettings.InputImageNames;
         foreach (var image in pair.ImageNames)
         {
            var index = _GetIndexOf(inputImages, image);
            _RemoveInputsAt(index);
            _RemovePairMeasurementAt(index);
         }

         FeaturePairs.Remove(pair);
         _RenumberFeatureGroupings();

         _UpdateDataset();
      }

      #endregion
   }
}
