/*
 * Models a user-built transform as a parameter suite that holds an ordered list of steps, the
 * transform's named input images and masks, its output name collections, an icon index and base
 * properties. All names live in one shared space: _IsNameInUse checks the transform's input names
 * and every step's output names, and _GetUniqueOutputName adds a counter until a free name is
 * found. That generator is set as the name limiter on step outputs and is also exposed through
 * IParameterLimit. Adding, removing, moving, renaming and resizing inputs all rewire step inputs
 * so they point at names that still exist. FromXml and CopyValuesFrom restore the limiters and
 * rebuild the steps after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Every definition is built with a MeasureMask step, and RemoveStep and ReassignMovedNames
    /// reject the last step index, so that step cannot be removed or moved through them.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CustomTransformDefinition : ParameterSuite, IParameterLimit
    {
        /// <summary>
        /// Created in the constructor with IsCustomTransform set, and registered as a child
        /// parameter so it is serialized and copied with the suite.
        /// </summary>
        public TransformBaseProperties Properties { get; private set; }


        /// <summary>
        /// Ordered pipeline of steps. Each step's input names must match a transform input or an
        /// earlier output for the rewiring methods to find them.
        /// </summary>
        public CollectionParameter<CustomTransformStep> Steps { get; private set; }

        /// <summary>
        /// Marked persistent in the constructor, so the chosen icon is saved with the definition.
        /// </summary>
        public ValueParameter<int> IconIndex { get; private set; }

        /// <summary>
        /// Starts with zero inputs; the MeasureMask step is still added.
        /// </summary>
        public CustomTransformDefinition()
            : this(0, 0)
        {

        }

        /// <summary>
        /// Parameters are created in a fixed order: properties, steps, icon, input collections,
        /// input values, output collections, then the MeasureMask step. Adding the step last means
        /// that AddStep's input assignment already sees the input names built here.
        /// </summary>
        public CustomTransformDefinition(int version, int numberOfInputs)
        {
            Properties = new TransformBaseProperties(
                UserStrings.DefaultCustomTransformName, version,
                false, true, new List<string>(),
                true, false, false, true, true)
            {
                IsCustomTransform = true
            };
            // Registering Properties with the suite includes it in FromXml and CopyValuesFrom
            // handling.
            AddParameter(Properties);

            // Passing this to Create attaches the collection to the suite, like every collection
            // below.
            Steps = CollectionParameter<CustomTransformStep>.Create(this, "steps", String.Empty, String.Empty);
            IconIndex = ValueParameter<int>.Create(this, "iconIndex", String.Empty,
                UserStrings.CustomTransformIconDescription, 0);
            IconIndex.SetIsPersistent(true);

            // Both input collections must exist before _AddMeasureUsingMask runs, because AddStep
            // reads them to wire the new step's inputs.
            TransformInputImageNames = CollectionParameter<ValueParameter<string>>.Create(this, "transformInputImageNames", String.Empty, String.Empty);
            TransformInputMaskNames = CollectionParameter<ValueParameter<string>>.Create(this, "transformInputMaskNames", string.Empty, string.Empty);

            // Initialize with an input image parameter
            for (int i = 0; i < numberOfInputs; ++i)
            {
                // Parameter names are zero-based ("inputChannel0"), while display name,
                // description and value use the one-based index i + 1.
                string inputName = "inputChannel" + i;
                string inputDisplayName = string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDisplayNameFormat, i + 1);
                string inputDescription = string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDescriptionFormat, i + 1);
                // Values here come straight from the format string with no uniqueness check; only
                // SetNumberOfInputImages passes new values through _GetUniqueOutputName.
                ValueParameter<string> input = ValueParameter<string>.Create(null, inputName, inputDisplayName, inputDescription, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Persistent, string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageValueFormat, i + 1), this, null);
                TransformInputImageNames.Add(input);
            }

            TransformOutputImageNames = CollectionParameter<ValueParameter<string>>.Create(this, "transformOutputImageNames", String.Empty, String.Empty);
            TransformOutputMaskNames = CollectionParameter<ValueParameter<string>>.Create(this, "transformOutputMaskNames", string.Empty, string.Empty);
            // Appends the required MeasureMask step to the still empty Steps, and throws if the
            // catalog lacks it.
            _AddMeasureUsingMask();
        }

        /// <summary>
        /// Sets the number of input image channels *only*. If we want to have masks we will need to add this.
        /// </summary>
        public void SetNumberOfInputImages(int numberOfInputImages)
        {
            // At least one input must remain, because the shrinking branch redirects removed
            // inputs to TransformInputImageNames[0].
            if (numberOfInputImages < 1)
            {
                throw new ArgumentOutOfRangeException("numberOfInputImages", "Number of input images must be greater than 0");
            }

            // When the count equals the current one, neither branch runs and nothing changes.
            if (numberOfInputImages > TransformInputImageNames.Count)
            {
                for (int i = TransformInputImageNames.Count; i < numberOfInputImages; ++i)
                {
                    string initialValue = string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageValueFormat, i + 1);
                    // Makes the default value unique against existing names. For example, if the
                    // formatted value is already taken, a 1 is appended, then 2, and so on.
                    string uniqueValue = _GetUniqueOutputName(initialValue);
                    string inputName = "inputChannel" + i;
                    string inputDisplayName = string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDisplayNameFormat, i + 1);
                    ValueParameter<string> input = ValueParameter<string>.Create(null, inputName, inputDisplayName, string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDescriptionFormat, i + 1), Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Persistent, uniqueValue, this, null);
                    TransformInputImageNames.Add(input);
                }
            }
            else if (numberOfInputImages < TransformInputImageNames.Count)
            {
                // Removes inputs from the end down to the requested count. For example, with 3
                // inputs and a target of 1, indices 2 then 1 are removed.
                for (int i = TransformInputImageNames.Count - 1; i >= numberOfInputImages; --i)
                {
                    string compareName = TransformInputImageNames[i].GetValue();

                    // Only step input image names are redirected here; step input mask names are
                    // not touched.
                    var namesToReplace = from step in Steps
                                         from name in step.StepSettings.InputImageNames.OfType<ValueParameter<string>>()
                                         select name;
                    foreach (ValueParameter<string> inputImageName in namesToReplace.Where(inputImageName => inputImageName.GetValue() == compareName))
                    {
                        // Steps that read the removed input now read the first input. Index 0 is
                        // never removed, since the count is at least 1.
                        inputImageName.ForceSetValue(TransformInputImageNames[0].GetValue());
                    }

                    // The input is removed only after its references have been redirected, because
                    // compareName is read from it first.
                    TransformInputImageNames.Remove(TransformInputImageNames[i]);
                }
            }
        }

        /// <summary>
        /// After the base load, this re-attaches the uniqueness limiters to step outputs and
        /// refreshes input display text in the current culture.
        /// </summary>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            // If any loaded step is invalid, the method returns straight after the base load. No
            // limiters are attached and the input display names and descriptions keep their loaded
            // values.
            bool needsReassignment = Steps.Any(step => !step.IsValidStep);
            if (needsReassignment)
            {
                return;
            }
            foreach (var step in Steps)
            {
                // The limiter makes later edits to a loaded step's outputs resolve to names not
                // already in use.
                step.StepSettings.OutputImageNames.SetNameLimiter(_GetUniqueOutputName);
                step.StepSettings.OutputMaskNames.SetNameLimiter(_GetUniqueOutputName);
            }

            // Ensure input names are set properly in case this is an old definition with numeric names
            for (int i = 0; i < TransformInputImageNames.Count; ++i)
            {
                // Display names and descriptions are rebuilt from each input's position, so they
                // reflect the current order and culture whatever was stored.
                TransformInputImageNames[i].ChangeDisplayName(string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDisplayNameFormat, i + 1));
                TransformInputImageNames[i].ChangeDescription(string.Format(CultureInfo.CurrentCulture, UserStrings.CustomTransformInputImageDescriptionFormat, i + 1));
            }
        }

        /// <summary>
        /// Copies the source through CopyValuesFrom, then marks every input and output name as
        /// persistent so the copies are serialized.
        /// </summary>
        public void Clone(CustomTransformDefinition customTransformDefinition)
        {
            CopyValuesFrom(customTransformDefinition);

            // Set names as persistent so they can be serialized
            foreach (ValueParameter<string> inputName in TransformInputImageNames)
            {
                inputName.SetIsPersistent(true);
            }

            foreach (ValueParameter<string> inputMask in TransformInputMaskNames)
            {
                inputMask.SetIsPersistent(true);
            }

            foreach (ValueParameter<string> outputName in TransformOutputImageNames)
            {
                outputName.SetIsPersistent(true);
            }
            foreach (ValueParameter<string> outputMask in TransformOutputMaskNames)
            {
                outputMask.SetIsPersistent(true);
            }
        }

        /// <summary>
        /// Step objects are not copied directly. Each source step is recreated from the transform
        /// catalog by its unique id, and the base copy then fills in values.
        /// </summary>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            // Steps is cleared even when the source is not a CustomTransformDefinition. In that
            // case the base copy is skipped and the definition is left with no steps.
            Steps.Clear();
            if (sourceItem is CustomTransformDefinition cloneSource)
            {
                // Recreates the steps one for one and in the same order, so the base copy can
                // match them by position.
                foreach (ITransformFunction transform in cloneSource.Steps.Select(step => TransformCatalog.Catalog.GetTransformByUniqueId(step.UniqueTransformId)))
                {
                    Steps.Add(new CustomTransformStep(transform));
                }

                // Runs after the steps are rebuilt, so the copied step values land on the newly
                // created step objects.
                base.CopyValuesFrom(sourceItem);
            }

            // A version of 1 is raised to 2 after copying; other versions are left as they are.
            if (Properties.Version.GetValue() == 1)
            {
                Properties.Version.SetValue(2);
            }
        }

        /// <summary>
        /// Names the transform exposes as its inputs. Step inputs are wired to these values by
        /// AddStep, and removed or moved steps fall back to the first one.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<string>> TransformInputImageNames { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<string>> TransformInputMaskNames { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<string>> TransformOutputImageNames { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<string>> TransformOutputMaskNames { get; private set; }


        /// <summary>
        /// IParameterLimit check: a value passes only if it is a non-empty string that no transform
        /// input or step output already uses. Non-strings fail.
        /// </summary>
        public bool IsValid(IComparable testValue)
        {
            string convertedValue = testValue as string;
            return !string.IsNullOrEmpty(convertedValue) && !_IsNameInUse(convertedValue);
        }

        /// <summary>
        /// Non-string values are returned unchanged; strings are replaced with the nearest free
        /// name from _GetUniqueOutputName.
        /// </summary>
        public object LimitValue(object testValue)
        {
            string convertedValue = testValue as string;
            if (convertedValue == null)
            {
                return testValue;
            }
            return _GetUniqueOutputName(convertedValue);
        }

        /// <summary>
        /// TransformOutputImageNames and TransformOutputMaskNames are not part of this check; only
        /// transform inputs and step outputs are.
        /// </summary>
        private bool _IsNameInUse(string name)
        {
            // Matching is exact and ordinal through ==, so names differing only in case are
            // treated as different.
            if (TransformInputImageNames.Any(imageName => imageName.GetValue() == name)) return true;
            if (TransformInputMaskNames.Any(maskName => maskName.GetValue() == name)) return true;
            
            foreach (CustomTransformStep step in Steps)
            {
                foreach (ValueParameter<string> image in step.StepSettings.OutputImageNames)
                {
                    if (image.GetValue() == name)
                    {
                        return true;
                    }
                }
                foreach (ValueParameter<string> maskImage in step.StepSettings.OutputMaskNames)
                {
                    if (maskImage.GetValue() == name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries initialName first, then initialName plus 1, 2, and so on. For example, if "Blur"
        /// and "Blur1" are taken, "Blur2" is returned.
        /// </summary>
        private string _GetUniqueOutputName(string initialName)
        {
            string name = initialName;
            int i = 0;
            while (_IsNameInUse(name))
            {
                ++i;
                // The counter is always appended to the original name, so names never build up as
                // "Blur12".
                name = initialName + i.ToString(CultureInfo.CurrentCulture);
            }

            return name;
        }

        /// <summary>
        /// Looks up the MeasureMask transform in the global catalog, appends it as a step, and
        /// marks the definition as producing measurements.
        /// </summary>
        private void _AddMeasureUsingMask()
        {
            var measureUsingMask = TransformCatalog.Catalog.GetTransformByUniqueId("Transform.MeasureMask");
            if (measureUsingMask == null)
            {
                throw new TransformCatalogException("CustomTransformStepCollection requires MeasureUsingMask which does not exist");
            }
            CustomTransformStep step = new CustomTransformStep(measureUsingMask);
            // AddStep sets up the step's output limiters and wires its inputs to the transform
            // inputs before inserting it.
            AddStep(step, 0);
            Properties.ProducesMeasurements.SetValue(true);
        }

        /// <summary>
        /// Renames an image name throughout the definition: in the transform inputs and in every
        /// step's image inputs and outputs.
        /// </summary>
        public void RenameOutputImage(string oldName, string newName)
        {
            _RenameOutput(oldName, newName,
                TransformInputImageNames,
                s => s.StepSettings.InputImageNames,
                s => s.StepSettings.OutputImageNames);
        }

        public void RenameOutputMask(string oldName, string newName)
        {
            _RenameOutput(oldName, newName,
                TransformInputMaskNames,
                s => s.StepSettings.InputMaskNames,
                s => s.StepSettings.OutputMaskNames);
        }

        /// <summary>
        /// Returns early when the names are equal. Otherwise it renames the first matching
        /// transform input, forces every matching step input to the new name, and sets every
        /// matching step output to it.
        /// </summary>
        private void _RenameOutput(string oldName, string newName, IEnumerable<ValueParameter<string>> inputNames, Func<CustomTransformStep, IEnumerable<ValueParameter<string>>> stepInputs, Func<CustomTransformStep, IEnumerable<ValueParameter<string>>> stepOutputs)
        {
            if (oldName == newName)
            {
                return;
            }

            // The break means at most one transform input is renamed, even if several hold
            // oldName.
            foreach (ValueParameter<string> name in inputNames.Where(name => name.GetValue() == oldName))
            {
                name.SetValue(newName);
                break;
            }
            foreach (CustomTransformStep step in Steps)
            {
                // Step inputs are changed with ForceSetValue, while outputs are changed with
                // SetValue, so the new name reaches the step inputs directly.
                foreach (ValueParameter<string> imageName in stepInputs(step).Where(imageName => imageName.GetValue() == oldName))
                {
                    imageName.ForceSetValue(newName);
                }
                foreach (ValueParameter<string> imageName in stepOutputs(step).Where(imageName => imageName.GetValue() == oldName))
                {
                    imageName.SetValue(newName);
                }
            }
        }

        /// <summary>
        /// Prepares a step for insertion: it makes the step's output names unique, attaches the
        /// limiters, and wires the step's inputs to the transform inputs. The step is then inserted
        /// at insertPosition, where 0 to Steps.Count is allowed and Count appends.
        /// </summary>
        public void AddStep(CustomTransformStep newStep, int insertPosition)
        {
            if (newStep == null)
            {
                throw new ArgumentOutOfRangeException("newStep");
            }

            // Steps.Count itself is accepted so that a step can be appended at the end.
            if (insertPosition < 0 || insertPosition > Steps.Count)
            {
                throw new ArgumentOutOfRangeException("insertPosition");
            }

            // Each existing output name is replaced with a free name. The new step is not yet in
            // Steps, so its own outputs are not counted as in use.
            Action<StringParameterSuite> enforceUniqueOutputs = (outputs) =>
            {
                foreach (ValueParameter<string> parameter in outputs)
                {
                    string uniqueValue = _GetUniqueOutputName(parameter.GetValue());
                    parameter.SetValue(uniqueValue);
                }
            };

            OutputImageNames outputImage = newStep.StepSettings.OutputImageNames;
            outputImage.SetNameLimiter(_GetUniqueOutputName);
            enforceUniqueOutputs(outputImage);

            OutputMaskNames outputMask = newStep.StepSettings.OutputMaskNames;
            outputMask.SetNameLimiter(_GetUniqueOutputName);
            enforceUniqueOutputs(outputMask);

            // If the transform has no inputs of a kind, the step's inputs of that kind keep their
            // current values.
            Action<CollectionParameter<ValueParameter<string>>, StringParameterSuite> assignInputNames = ((transformInputs, stepInputs) =>
            {
                if (transformInputs.Count > 0)
                {
                    for (int i = 0; i < stepInputs.Count; ++i)
                    {
                        // Extra step inputs reuse the first transform input. For example,
                        // transform inputs [A, B] and a step with three inputs gives A, B, A.
                        ValueParameter<string> replacement = (i < transformInputs.Count) ? transformInputs[i] : transformInputs[0];

                        if (replacement != null)
                        {
                            stepInputs[i].ForceSetValue(replacement.GetValue());
                        }
                    }
                }
            });

            assignInputNames(TransformInputImageNames, newStep.StepSettings.InputImageNames);
            assignInputNames(TransformInputMaskNames, newStep.StepSettings.InputMaskNames);

            // Insertion comes last, so the uniqueness checks above did not see this step.
            Steps.Insert(insertPosition, newStep);
        }

        /// <summary>
        /// Rewires names after a step moves. position must be 0 to Count - 2 and insertIndex must
        /// be -1 to Count - 2.
        /// </summary>
        public void ReassignMovedNames(int position, int insertIndex)
        {
            // The last step index is excluded, so the final step cannot be a moved step.
            if (position < 0 || position >= Steps.Count - 1)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            if (insertIndex < -1 || insertIndex >= Steps.Count - 1)
            {
                throw new ArgumentOutOfRangeException("insertIndex");
            }

            // Previous output goes to new position + 1. (ie. name the outputs of the moved step to be the inputs for "position + 1")
            // Step now at original position goes to position. (ie. rename all inputs to be the original output names.)
            string nextInputImageName = TransformInputImageNames.Count > 0 ? TransformInputImageNames[0].GetValue() : string.Empty;
            // With no transform mask inputs, the fallback is the first output mask of any step
            // other than the one at position, or empty if none exists.
            string nextInputMaskName = TransformInputMaskNames.Count > 0 ? TransformInputMaskNames[0].GetValue() : _GetFirstOutputMaskName(position, Steps.Count);
            if (insertIndex > position)
            {
                // Moved after
                TransformNamesBase previousOutputImageNames = Steps[position].StepSettings.OutputImageNames;
                // The limiters are cleared on these output collections before their values are
                // used as names to search for.
                TransformNamesBase previousOutputMaskNames = Steps[position].StepSettings.OutputMaskNames;
                previousOutputImageNames.SetNameLimiter(null);
                previousOutputMaskNames.SetNameLimiter(null);
                // For steps from position through insertIndex, any input that names one of those
                // outputs is replaced by the fallback image or mask name.
                _ReassignInputNamesForSteps(position, insertIndex, previousOutputImageNames, previousOutputMaskNames,
                    nextInputImageName, nextInputMaskName);
            }
            else
            {
                // Moved before
                string previousInputImageName = TransformInputImageNames.Count > 0 ? TransformInputImageNames[0].GetValue() : string.Empty;
                // In this branch the mask fallback looks only at steps before insertIndex, because
                // -1 means no step is skipped. With insertIndex -1 or 0 nothing is searched and
                // the result is empty.
                string previousInputMaskName = TransformInputMaskNames.Count > 0 ? TransformInputMaskNames[0].GetValue() : _GetFirstOutputMaskName(-1, insertIndex);
                TransformNamesBase originalInputImageNames = Steps[position].StepSettings.InputImageNames;
                TransformNamesBase originalInputMaskNames = Steps[position].StepSettings.InputMaskNames;
                originalInputImageNames.SetNameLimiter(null);
                originalInputMaskNames.SetNameLimiter(null);
                // Each input of the step at position is looked up among the outputs of steps from
                // max(insertIndex, 0) through position. A matched input is switched to the
                // fallback name.
                _ReassignInputNamesForCollection(originalInputImageNames, originalInputMaskNames, Math.Max(insertIndex, 0), position, previousInputImageName, previousInputMaskName);
            }
        }

        /// <summary>
        /// Removes a step and redirects any remaining step input that named one of its outputs. As
        /// with moves, the last step index cannot be removed.
        /// </summary>
        public void RemoveStep(int position)
        {
            if (position < 0 || position >= Steps.Count - 1)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            // The fallback names are computed before removal, so the mask search still skips the
            // step that is about to go.
            string placeholderInput = TransformInputImageNames.Count > 0 ? TransformInputImageNames[0].GetValue() : string.Empty;
            string placeholderMask = TransformInputMaskNames.Count > 0 ? TransformInputMaskNames[0].GetValue() : _GetFirstOutputMaskName(position, Steps.Count);
            OutputImageNames outputNames = Steps[position].StepSettings.OutputImageNames;
            OutputMaskNames maskNames = Steps[position].StepSettings.OutputMaskNames;
            // The limiters are cleared on the removed step's output collections before their
            // values are used as the names to match.
            outputNames.SetNameLimiter(null);
            maskNames.SetNameLimiter(null);
            Steps.RemoveAt(position);
            // Scans every remaining step. For example, if the removed step produced "Blur", later
            // inputs reading "Blur" now read the first transform input, or an empty string if
            // there is none.
            _ReassignInputNamesForSteps(0, Steps.Count - 1, outputNames, maskNames, placeholderInput, placeholderMask);
        }

        /// <summary>
        /// Returns the first output mask name of the first step in 0 to maxSearchStep - 1 that has
        /// one, other than stepToSkip, or an empty string.
        /// </summary>
        private string _GetFirstOutputMaskName(int stepToSkip, int maxSearchStep)
        {
            for (int i = 0; i < maxSearchStep; ++i)
            {
                if (i != stepToSkip && Steps[i].StepSettings.OutputMaskNames.Count > 0)
                {
                    return Steps[i].StepSettings.OutputMaskNames[0].GetValue();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// For each name, it scans steps startStep through endStep and stops at the first step
        /// whose outputs contain that name's value. Only that one match triggers a replacement.
        /// </summary>
        private void _ReassignInputNamesForCollection(IEnumerable<ValueParameter<string>> imageNamesToReassign, IEnumerable<ValueParameter<string>> maskNamesToReassign, int startStep, int endStep, string replacementImageName, string replacementMaskName)
        {
            foreach (ValueParameter<string> nameParam in imageNamesToReassign)
            {
                for (int i = startStep; i <= endStep; ++i)
                {
                    OutputImageNames outputImageNames = Steps[i].StepSettings.OutputImageNames;
                    // _ChangeMatchingName has already replaced the name's value when it returns
                    // true, so continuing the scan could not match it again.
                    if (_ChangeMatchingName(nameParam, replacementImageName, outputImageNames))
                    {
                        // Stop looking for this name if found. It's not used anywhere else.
                        break;
                    }
                }
            }
            foreach (ValueParameter<string> nameParam in maskNamesToReassign)
            {
                for (int i = startStep; i <= endStep; ++i)
                {
                    OutputMaskNames outputMaskNames = Steps[i].StepSettings.OutputMaskNames;
                    if (_ChangeMatchingName(nameParam, replacementMaskName, outputMaskNames))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For each step in the inclusive range, it replaces every image or mask input whose value
        /// equals any of the given matching names.
        /// </summary>
        private void _ReassignInputNamesForSteps(int startStep, int endStep, IEnumerable<ValueParameter<string>> matchingImageNames, IEnumerable<ValueParameter<string>> matchingMaskNames, string replacementImageName, string replacementMaskName)
        {
            for (int i = startStep; i <= endStep; ++i)
            {
                InputImageNames inputImageNames = Steps[i].StepSettings.InputImageNames;
                _ChangeMatchingNames(inputImageNames, replacementImageName, matchingImageNames);
                InputMaskNames inputMaskNames = Steps[i].StepSettings.InputMaskNames;
                _ChangeMatchingNames(inputMaskNames, replacementMaskName, matchingMaskNames);
            }
        }

        /// <summary>
        /// Forces the replacement onto nameToReassign if any of matchingNames holds its current
        /// value, and reports whether it did.
        /// </summary>
        private bool _ChangeMatchingName(ValueParameter<string> nameToReassign, string replacementName, IEnumerable<ValueParameter<string>> matchingNames)
        {
            if (matchingNames.Any(n => n.GetValue() == nameToReassign.GetValue()))
            {
                nameToReassign.ForceSetValue(replacementName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forces replacementName onto every name in namesToReassign whose value equals any of
        /// matchingNames.
        /// </summary>
        private void _ChangeMatchingNames(IEnumerable<ValueParameter<string>> namesToReassign, string replacementName, IEnumerable<ValueParameter<string>> matchingNames)
        {
            // The query runs lazily, so a name already replaced is compared by its new value for
            // later matching names. It is matched again only if the replacement equals one of
            // them.
            foreach (ValueParameter<string> matchingName in matchingNames.SelectMany(r => namesToReassign.Where(n => n.GetValue() == r.GetValue())))
            {
                matchingName.ForceSetValue(replacementName);
            }
        }
    }
}
