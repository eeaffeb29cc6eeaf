namespace BelleRo.NX.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    /// <summary>
    /// SourcesStepParameters contains information about testing images, along with a command
    /// that brings the user to the test images selection GUI.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SourcesStepParameters : ImageAnalysis.Core.InputParametersBase
    {
        /// <summary>
        /// ID used for the time step
        /// </summary>
        public const string TimeStepId = "Time Step";

        /// <summary>
        /// ID used for the stage step
        /// </summary>
        public const string StageStepId = "Stage Step";

        /// <summary>
        /// ID used for the Z step
        /// </summary>
        public const string ZStepId = "Z Step";

        /// <summary>
        /// Action to be taken when the user select the images he wants
        /// </summary>
        private readonly System.Action _selectImageAction;

        /// <summary>
        /// Gets the command taht allows the user to select test images
        /// </summary>
        public CommandParameter SelectImageCommand { get; private set; }

        /// <summary>
        /// Gets the time step for viewing the folder dataset sources
        /// </summary>
        public Utilities.Parameters.ValueParameter<int> TimeStep { get; private set; }

        /// <summary>
        /// Gets the stage step for viewing the folder dataset sources
        /// </summary>
        public Utilities.Parameters.ValueParameter<int> StageStep { get; private set; }

        /// <summary>
        /// Gets the Z step for viewing the folder dataset sources
        /// </summary>
        public Utilities.Parameters.ValueParameter<int> ZStep { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourcesStepParameters"/> class.
        /// </summary>
        /// <param name="timeStep">Time step for this viewing</param>
        /// <param name="maxTimeStep">The maximum time step value that we can use here</param>
        /// <param name="stageStep">Stage step for this viewing</param>
        /// <param name="maxStageStep">The maximum stage step value that we can use here</param>
        /// <param name="zStep">Z step for this viewing</param>
        /// <param name="maxZStep">The maximum Z step value that we can use here</param>
        /// <param name="inputNames">Names of the input images for specifying threshold values</param>
        /// <param name="selectImageAction">Action to be taken when the user wants to select images</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public SourcesStepParameters(int timeStep, int maxTimeStep, int stageStep, int maxStageStep, int zStep, int maxZStep, IEnumerable<Utilities.Parameters.ValueParameter<string>> inputNames, System.Action selectImageAction)
        {
            // Both arguments are checked before any parameter is added, so a null argument leaves
            // the suite without the input parameters.
            if (inputNames == null)
            {
                throw new ArgumentNullException("inputNames");
            }

            if (selectImageAction == null)
            {
                throw new ArgumentNullException("selectImageAction");
            }

            // The action is stored even in the custom module editor, although the select command
            // is only created outside it.
            _selectImageAction = selectImageAction;

            // Add the inputs filenames
            foreach (Utilities.Parameters.ValueParameter<string> input in inputNames)
            {
                // Input name parameters are added to this suite before the test image suite, so
                // they keep their order ahead of it.
                AddParameter(input);
            }

            // In the custom module editor none of the test image parameters are created, so
            // SelectImageCommand, TimeStep, StageStep and ZStep stay null and callers must allow
            // for that.
            if (!ApplicationLogic.IsCustomModuleEditor)
            {
                ParameterSuite testImageStepSuite = new ParameterSuite("TestImageStepSuite", "Test Images");
                AddParameter(testImageStepSuite);

                // The command ignores its argument and just invokes the stored action.
                SelectImageCommand = CommandParameter.Create(testImageStepSuite, "selectImageCommand", UserStrings.SelectImageCommandTitle, UserStrings.SelectImageCommandDescription, _SelectImage);

                // Each step is limited to the range 0 to its maximum; for example, with
                // maxTimeStep 9 the valid time points are 0 through 9.
                TimeStep = ValueParameter<int>.Create(
                    testImageStepSuite,
                    TimeStepId,
                    UserStrings.SourcesStepTimePointLabel,
                    UserStrings.SourcesStepTimePointDescription,
                    Facets.DefaultFlags,
                    timeStep,
                    new FixedLimitInt(0, maxTimeStep));

                StageStep = ValueParameter<int>.Create(
                    testImageStepSuite,
                    StageStepId,
                    UserStrings.SourcesStepStagePositionLabel,
                    UserStrings.SourcesStepStagePositionDescription,
                    Facets.DefaultFlags,
                    stageStep,
                    new FixedLimitInt(0, maxStageStep));

                // The Z step is limited to 0 through maxZStep in the same way as the time and
                // stage steps.
                ZStep = ValueParameter<int>.Create(
                    testImageStepSuite,
                    ZStepId,
                    UserStrings.SourcesStepZStepLabel,
                    UserStrings.SourcesStepZStepDescription,
                    Facets.DefaultFlags,
                    zStep,
                    new FixedLimitInt(0, maxZStep));
            }
        }

        /// <summary>
        /// Performs the action associated with selecting images to be displayed.
        /// </summary>
        /// <param name="obj">Unused object.</param>
        private void _SelectImage(object obj)
        {
            // Invoked through SelectImageCommand; the command argument is not passed on.
            _selectImageAction();
        }
    }
}
