namespace BelleRo.Acquisition
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using BelleRo.ErrorHandling;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ProtocolCameraParameter : DeviceSettingItem
    {
        /// <summary>
        /// The Is subscribed.
        /// </summary>
        private bool _isSubscribed;

        /// <summary>
        /// Initializes a new instance of the ProtocolCameraParameter class.
        /// </summary>
        /// <param name="id">ID of this parameter object.</param>
        /// <param name="cameraName"> Name of the hardware device.</param>
        /// <param name="parameterName"> Name of the parameter.</param>
        protected ProtocolCameraParameter(string id, string cameraName, string parameterName)
            : base(id, cameraName, parameterName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProtocolCameraParameter class.
        /// </summary>
        public ProtocolCameraParameter()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Acquisition.ProtocolCameraParameter"/> is used for streaming live images.
        /// </summary>
        /// <value><c>true</c> if this instance is streaming image usage; otherwise, <c>false</c>.</value>
        public bool IsStreamingUsage
        {
            get
            {
                // Only camera parameters report streaming usage; any other device parameter, or
                // none, counts as not streaming.
                var camPara = DeviceParameter as ICameraParameter;
                return camPara != null && camPara.IsStreamingUsage;
            }
        }

        /// <summary>
        /// Value_s the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _ValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Stops the two-way sync from echoing: a value that already equals the camera-side
            // value is not sent again, so a change coming from the camera and copied into Value
            // never bounces back to the camera.
            if (e.PropertyName != "Value"
                    || _ClientParameter == null
                    || Value.Value.Equals(_ClientParameter.Value))
            {
                return;
            }

            SendParameterToCamera();
        }

        /// <summary>
        /// Gets the client parameter.
        /// </summary>
        /// <returns>The Client Parameter.</returns>
        private AcquisitionClientParameter _ClientParameter
        {
            get
            {
                // Returns null while no camera is loaded; every caller treats null as "nothing to
                // sync" and returns quietly.
                if (!AcquisitionManager.Manager.IsCameraLoaded)
                {
                    return null;
                }

                if (DeviceParameter != null)
                {
                    var clientParas = AcquisitionManager.Manager.GetCameraParameterCollection();
                    if (clientParas != null)
                    {
                        // The lookup is by parameter name, not by ID, so two protocol parameters
                        // that share a parameter name bind to the same camera parameter.
                        if (clientParas.ContainsId(ParameterName.GetValue()))
                        {
                            return clientParas[ParameterName.GetValue()];
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Creates the specified ID.
        /// </summary>
        /// <param name="id"> The id.</param>
        /// <param name="cameraName">Name of the hardware device.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>
        /// a created Protocol
        /// </returns>
        public static ProtocolCameraParameter Create(string id, string cameraName, string parameterName)
        {
            var paraProtocol = new ProtocolCameraParameter(id, cameraName, parameterName);
            // LinkDevice runs after construction, so the returned object is already bound to the
            // device parameter. Duplicate relies on this to produce a linked copy.
            paraProtocol.LinkDevice(cameraName, parameterName);
            return paraProtocol;
        }

        /// <summary>
        /// Handles the client parameter property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _HandleClientParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(_ClientParameter == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "EnumNames":
                case "EnumDisplayNames":
                    var dynPara = Value as DynamicEnumParameter;
                    var clientParameter = _ClientParameter as AcquisitionEnumParameter;
                    if (dynPara != null && clientParameter != null)
                    {
                        dynPara.SetEnumNames(clientParameter.EnumNames);
                    }

                    // Once the enum names change, the current value may need to be re-read against
                    // the new name list, so this falls through to the value sync instead of
                    // breaking.
                    goto case "Value";
                case "Value":
                    // Only modifiable values are overwritten from the camera, and equal values are
                    // skipped so that _ValuePropertyChanged does not fire and send the same value
                    // back.
                    if (Value.GetIsModifiable() && !Value.GetValueAsObject().Equals(_ClientParameter.Value))
                    {
                        Value.SetValueAsObject(_ClientParameter.Value);
                    }

                    break;

                case "UiIsAvailable":
                    if (Value.GetIsAvailable() != _ClientParameter.GetIsAvailable())
                    {
                        Value.SetIsAvailable(_ClientParameter.GetIsAvailable());
                    }

                    break;
                case "UiIsVisible":
                    if (Value.GetIsVisible() != _ClientParameter.GetIsVisible())
                    {
                        Value.SetIsVisible(_ClientParameter.GetIsVisible());
                    }

                    break;
            }
        }

         /// <summary>
        /// Sends the parameter to camera.
        /// </summary>
        public virtual void SendParameterToCamera()
        {
            if (_ClientParameter != null)
            {
                // Assigning the value raises the camera parameter's PropertyChanged, which comes
                // back through _HandleClientParameterPropertyChanged; the equality check there
                // ends that round trip.
                _ClientParameter.Value = Value.GetValueAsObject();
            }
        }

        /// <summary>
        /// Subscribes to parameter property changed.
        /// </summary>
        /// <param name="shouldSubscribe">if set to <c>true</c> [should subscribe].</param>
        internal void SubscribeToParameterPropertyChanged(bool shouldSubscribe)
        {
            // If no camera is loaded, both subscribing and unsubscribing do nothing and
            // _isSubscribed keeps its old state. A later call with the camera loaded has to set up
            // or tear down the handlers.
            if (_ClientParameter != null)
            {
                // The _isSubscribed flag keeps handlers from being attached twice, which would
                // send each change twice, and keeps a detach from running when nothing is
                // attached.
                if (shouldSubscribe && !_isSubscribed)
                {
                    this._isSubscribed = true;
                    _ClientParameter.PropertyChanged += _HandleClientParameterPropertyChanged;
                    Value.PropertyChanged += _ValuePropertyChanged;
                }
                else if (!shouldSubscribe && _isSubscribed)
                {
                    // Handlers are removed from the client parameter resolved now. If the camera's
                    // parameter collection has changed since subscribing, this may be a different
                    // object from the one the handlers were attached to.
                    _ClientParameter.PropertyChanged -= _HandleClientParameterPropertyChanged;
                    Value.PropertyChanged -= _ValuePropertyChanged;
                    this._isSubscribed = false;
                }
            }
        }
        
        /// <summary>
        /// Duplicates this instance.
        /// </summary>
        /// <returns>
        /// a Duplicate ProtocolCameraParameter
        /// </returns>
        public ProtocolCameraParameter Duplicate()
        {
            // The copy is built from ID, device name and parameter name only. The current value
            // and the subscription state are not carried over.
            return Create(ID, DeviceName.GetValue(), ParameterName.GetValue());
        }

        /// <summary>
        /// Repopulates from the specified XML string.
        /// </summary>
        /// <param name="xmlElement">The XML document.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We want catch them all.")]
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            // An ArgumentException from malformed or mismatched XML is reported and swallowed, so
            // loading carries on with whatever base.FromXml had set before the failure. Other
            // exception types still propagate.
            try
            {
                base.FromXml(xmlElement);
            }
            catch (ArgumentException ae)
            {
                ExceptionReporter.Reporter.HandleException(ae);
            }
        }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>
        /// A System.String that represents the current System.Object.
        /// </returns>
        public override string ToString()
        {
            // ID is what shows up in lists and debugger views.
            return ID;
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class BackgroundCorrectionFileProtocolParameter : ProtocolCameraParameter
    {
        /// <summary>
        /// The parameter id
        /// </summary>
        public const string ParameterId = "BackgroundCorrectionFileProtocolParameter";

        /// <summary>
        /// The value
        /// </summary>
        private readonly BackgroundCorrectionPath _protocolValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundCorrectionFileProtocolParameter"/> class.
        /// </summary>
        /// <param name="cameraName">Name of the camera.</param>
        public BackgroundCorrectionFileProtocolParameter(string cameraName)
                : base(ParameterId, cameraName, "ZallevelProcessingSetBackgroundCorrectionFilePath")
        {
            // The path value object is created before LinkDevice runs, so the overridden Value
            // getter already returns it during linking. It is hidden from the UI.
            _protocolValue = new BackgroundCorrectionPath();
            _protocolValue.SetIsVisible(false);
            // The same device parameter name is passed to the base constructor and to LinkDevice,
            // so the two must be kept identical.
            LinkDevice(cameraName, "ZallevelProcessingSetBackgroundCorrectionFilePath");
        }
        
        /// <summary>
        /// Sets the background path without invoking the modifing conditions.
        /// </summary>
        /// <param name="path">The path.</param>
        public void SetBackgroundPath(string path)
        {
            // The path is set directly on the value object and skips the modifiability checks that
            // a normal value assignment would apply.
            _protocolValue.SetBackgroundPath(path);
        }
        
        /// <summary>
        /// Gets / sets the value object of this parameter object.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public override ValueParameter Value
        {
            get
            {
                // The getter always returns the private path object, so a value stored through the
                // setter into base.Value is never returned from here.
                return _protocolValue;
            }

            protected set
            {
                base.Value = value;
            }
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public abstract class ProtocolSeriesBase : ParameterSuite
    {
        /// <summary>
        /// The _number of steps
        /// </summary>
        private readonly StepCount _numberOfSteps;

        /// <summary>
        /// The flag indicating whether the series is used.
        /// </summary>
        private readonly IsUsed _isSeriesUsed;

        /// <summary>
        /// Gets or sets the inner series.
        /// </summary>
        /// <value>
        /// The inner series.
        /// </value>
        public abstract ProtocolSeriesBase InnerSeries { get; set; }

        /// <summary>
        /// Moves to initial position.
        /// </summary>
        public abstract void MoveToInitialPosition();

        /// <summary>
        /// Moves to next position.
        /// </summary>
        /// <returns>
        /// true, if move to next position is successful
        /// </returns>
        public abstract bool MoveToNextPosition();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolSeriesBase"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        protected ProtocolSeriesBase(string id)
                : base(id)
        {
            // Both child parameters are registered with this suite through the owner argument and
            // start with series permitted.
            _numberOfSteps = new StepCount(this, UserStrings.ProtocolSeriesNumberOfStepDisplayName, UserStrings.ProtocolSeriesNumberOfStepsDescription, Facets.DefaultFlags) { IsSeriesPermitted = true };
            _isSeriesUsed = new IsUsed(this, UserStrings.ProtocolSeriesIsUsedDisplayName, UserStrings.ProtocolSeriesIsUsedDescription, Facets.DefaultFlags) { IsSeriesPermitted = true };
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is series permitted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is series permitted; otherwise, <c>false</c>.
        /// </value>
        public bool IsSeriesPermitted
        {
            get
            {
                return _isSeriesUsed.IsSeriesPermitted;
            }

            set
            {
                // The two flags are written together so they stay equal; the getter reads only the
                // use flag, on the assumption that they match.
                _isSeriesUsed.IsSeriesPermitted = value;
                _numberOfSteps.IsSeriesPermitted = value;
            }
        }
        
        /// <summary>
        /// Gets the step count.
        /// </summary>
        /// <value>
        /// The step count.
        /// </value>
        public ValueParameter<int> NumberOfSteps
        {
            get
            {
                return _numberOfSteps;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [the flag indicating the series is used] [the series is used].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the flag indicating the series is used] [the series is used]; otherwise, <c>false</c>.
        /// </value>
        public ValueParameter<bool> IsSeriesUsed
        {
            get
            {
                return _isSeriesUsed;
            }
        }
    }
}
