using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// High speed acquisition parameter suite
	/// </summary>
	/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="HighSpeedAcquisitionSettings"]/*' />
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class HighSpeedAcquisitionSettings : ParameterSuite
	{
		/// <summary>
		/// The selected illumination setting is held as an object; only its name is saved, through
		/// _initialIlluminationSettingName, and it is looked up again by that name on load.
		/// </summary>
		private IlluminationSetting _initialIlluminationSetting;

		/// <summary>
		/// Gets or sets the initial illumination setting for high speed acquisition
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="InitialIlluminationSetting"]/*' />
		public IlluminationSetting InitialIlluminationSetting
		{
			get
			{
				return _initialIlluminationSetting;
			}
			set
			{
				// Only a real change propagates the setting to the manager's selection and raises
				// the event. This avoids re-selecting the same setting on every assignment.
				if (_initialIlluminationSetting != value)
				{
					_initialIlluminationSetting = value;
					// Propagation runs before the change event so that listeners see the shutter
					// parameter's modifiability already updated for the new setting.
					_PropagateIlluminationSetting();
					RaisePropertyChangedEvent("InitialIlluminationSetting");
				}
			}
		}

		/// <summary>
		/// Gets whether the initial illumination shutters are open
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="AreInitialIlluminationShuttersOpen"]/*' />
		public ValueParameter<bool> AreInitialIlluminationShuttersOpen { get; private set; }

		/// <summary>
		/// These ids are the keys under which the parameters are saved. Changing them stops
		/// existing saved files from loading these values.
		/// </summary>
		private const string InitialIlluminationSettingID = "InitialIlluminationSettingId";
		private const string ShutterClickCommandId = "ShutterClickCommandId";
		/// <summary>
		/// This holds the name of InitialIlluminationSetting for XML only. ToXml fills it and
		/// FromXml reads it back, so the setting object is never serialized.
		/// </summary>
		private readonly ValueParameter<string> _initialIlluminationSettingName;
		/// <summary>
		/// Gets the number of time frames parameter
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="NumberOfTimePoints"]/*' />
		public ValueParameter<int> NumberOfTimePoints { get; private set; }

		/// <summary>
		/// Gets the exposure parameter
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="Exposure"]/*' />
		public ValueParameter<double> Exposure { get; private set; }

		/// <summary>
		/// Gets the duration parameter
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="Duration"]/*' />
		public TimePeriodParameter Duration { get; private set; }

		/// <summary>
		/// Gets the access parameter for the acquire state.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="AcquireStateAccess"]/*' />
		public StateAccessParameter AcquireStateAccess { get; private set; }

		/// <summary>
		/// Gets the CommandParameter for Shutter click command.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="ShutterClickCommand"]/*' />
		public CommandParameter ShutterClickCommand { get; private set; }

		/// <summary>
		/// Gets the saving mode for high speed acquisition
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Property[@name="ImageSavingMode"]/*' />
		public FixedEnumParameter<HighSpeedAcquisitionImageSavingMode> ImageSavingMode { get; private set; }

		private bool _isCircularModeSupported;

		/// <summary>
		/// Initializes a new instance of the HighSpeedAcquisitionSettings class
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Constructor[@name="HighSpeedAcquisitionSettings"]/*' />
		public HighSpeedAcquisitionSettings() : base("HighSpeedAcquisitionSettings")
		{
			// The parameter uses the "< None >" setting as its default and stays "< None >" until
			// a save copies in the current setting's name.
			_initialIlluminationSettingName = ValueParameter<string>.Create(this,
				InitialIlluminationSettingID,
				string.Empty,
				UserStrings.HighSpeedInitialIlluminationDescription,
				Facets.Persistent | Facets.Modifiable | Facets.Visible | Facets.IsLogged,
				"< None >");

			// Added the OpenActiveShutters parameter to the UI
			AreInitialIlluminationShuttersOpen = ValueParameter<bool>.Create(null, "AreInitialIlluminationShuttersOpen",
																			UserStrings
																				.HighSpeedIlluminationAreActiveShuttersOpenName,
																			UserStrings
																				.HighSpeedIlluminationAreActiveShuttersOpenDescription
																				,
																			Facets.Modifiable |
																			Facets.Visible,
																			false);

			// The ShutterClickCommand is used by the laser view model to toggle the shutter
			ShutterClickCommand = CommandParameter.Create(this,
														  ShutterClickCommandId, string.Empty, string.Empty,
														  _ToggleShutter);

			// This is a static event, so Shutdown must unsubscribe. Otherwise the event keeps this
			// instance alive after it is unloaded.
			IlluminationSetting.ShutterOpenStateChanged += _HandleShutterStateChanged;

			// The setting is assigned before NumberOfTimePoints and the other parameters exist.
			// The setter only touches AreInitialIlluminationShuttersOpen and the manager, which
			// are already available.
			InitialIlluminationSetting = AcquisitionManager.Manager.GetIlluminationSettingByName("< None >");

			// There must always be at least one frame, so Duration = Exposure * frames is never
			// zero while Exposure is positive.
			NumberOfTimePoints = ValueParameter<int>.Create(this,
				"NumberOfTimePoints",
				UserStrings.HighSpeedAcquisitionNumberOfTimePiontsDisplayName,
				UserStrings.NumberOfTimePointsDescription,
				Facets.Persistent | Facets.Modifiable | Facets.Visible | Facets.IsLogged,
				1
				, new FixedLimitInt(1, int.MaxValue));

			// Exposure may be 0. Both the frame-count calculation and the duration limiter guard
			// against dividing by it.
			Exposure = ValueParameter<double>.Create(this,
				"Exposure",
				UserStrings.HighSpeedAcquisitionExposureDisplayName,
				UserStrings.ExposureParameterDescription,
				Facets.Persistent | Facets.Modifiable | Facets.Visible | Facets.IsLogged,
				10.0,
				new FixedLimitDouble(0, double.MaxValue));

			// Create the duration limiter now because we need a reference to the duration parameter
			// to create the duration. Assign the duration parameter to the duration limiter after the
			// duration parameter has been created.
			HighSpeedAcquisitionDurationLimiter durationLimit = new HighSpeedAcquisitionDurationLimiter(this);

			// The limiter reads Duration in its constructor, while Duration is still null here, so
			// its reference is patched just below.
			Duration = TimePeriodParameter.Create(this,
				"Duration",
				UserStrings.DurationDisplayName,
				UserStrings.DurationDescription,
				Facets.Persistent | Facets.Modifiable | Facets.Visible,
				0.0,
				durationLimit,
				null);

			// Assign the duration parameter we just created to the duration limiter
			durationLimit.CurrentDuration = Duration;

			AcquireStateAccess = StateAccessParameter.Create(this,
				"AcquireStateAccessID",
				Facets.Persistent
			);

			// The default is RAMOnly. SaveWhileAcquire is only kept when UpdateImageSavingMode
			// reports circular-mode support.
			ImageSavingMode = FixedEnumParameter<HighSpeedAcquisitionImageSavingMode>.Create(
					this,
					"ImageSavingMode",
					UserStrings.HighSpeedAcquisitionImageSavingModeDisplayName,
					UserStrings.HighSpeedAcquisitionImageSavingModeDescription,
					Facets.Persistent | Facets.Modifiable | Facets.Visible | Facets.IsLogged,
					(int)HighSpeedAcquisitionImageSavingMode.StreamToRAM,
					null,
					new Collection<string>
					{
						UserStrings.HighSpeedAcquisitionSaveToRAMDisplayName,
						UserStrings.HighSpeedAcquisitionSaveWhileAcquireDisplayName
					});

			// Saving mode is locked together with the other acquisition parameters while the
			// acquire state access forbids changes.
			ImageSavingMode.AddModifiableDependencyOn(AcquireStateAccess);

			AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged += _HandleIlluminationSettingCollectionChanged;

			// Both derived values are computed once before the dependencies are wired, so the
			// first dependency callbacks start from a consistent state.
			_CalculateDuration(Facets.Value);
			_SetCircularMode(Facets.Value);
			_AddDependencies();
		}

		/// <summary>
		/// If the camera lacks circular mode, SaveWhileAcquire is forced back to RAMOnly and the
		/// choice is frozen. ForceSetValue is used so the change goes through while the parameter
		/// is not modifiable.
		/// </summary>
		internal void UpdateImageSavingMode(bool isCirularModeSupported)
		{
			_isCircularModeSupported = isCirularModeSupported;
			if (!_isCircularModeSupported && ImageSavingMode.GetValueAsEnum() == HighSpeedAcquisitionImageSavingMode.SaveWhileAcquiring)
			{
				ImageSavingMode.ForceSetValue((int)HighSpeedAcquisitionImageSavingMode.StreamToRAM);
			}
			ImageSavingMode.SetIsModifiable(_isCircularModeSupported);
		}

		private void _HandleIlluminationSettingCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// If the selected setting was removed from the manager's collection, the selection
			// falls back to "< None >" rather than keeping a setting that is no longer in the
			// collection.
			if (!AcquisitionManager.Manager.IlluminationSettingCollection.Contains(InitialIlluminationSetting))
			{
				InitialIlluminationSetting = AcquisitionManager.Manager.GetIlluminationSettingByName("< None >");
			}
		}

		private void _AddDependencies()
		{
			// Changing frames or exposure recomputes Duration. Changing Duration recomputes
			// frames. The limiter snaps Duration to whole exposures, so the round trip settles.
			Duration.AddDependencyOn(NumberOfTimePoints, _CalculateDuration);
			Duration.AddDependencyOn(Exposure, _CalculateDuration);
			NumberOfTimePoints.AddDependencyOn(Duration, _CalculateNumberOfTimePoints);;

			Duration.AddModifiableDependencyOn(AcquireStateAccess);
			NumberOfTimePoints.AddModifiableDependencyOn(AcquireStateAccess);
			Exposure.AddModifiableDependencyOn(AcquireStateAccess);

			// Changing the saving mode pushes the matching circular-mode flag to the camera. The
			// callback hangs on Exposure but reads only ImageSavingMode.
			Exposure.AddDependencyOn(ImageSavingMode, _SetCircularMode);
			ShutterClickCommand.AddModifiableDependencyOn(AcquireStateAccess);
		}

		/// <summary>
		/// This only acts on a value change, with circular mode supported and a camera loaded. The
		/// camera property is written only when it differs, then the call waits up to 10000 for the
		/// device queue to drain.
		/// </summary>
		private void _SetCircularMode(Facets facets)
		{
			if (facets == Facets.Value)
				if (_isCircularModeSupported)
					if (AcquisitionManager.Manager.IsCameraLoaded)
					{
						CollectionParameter<AcquisitionClientParameter> cameraSettings =
							AcquisitionManager.Manager.GetCameraParameterCollection();
						if (cameraSettings.ContainsId("SequenceCircularModeEnable"))
						{
							AcquisitionClientParameter circularModeProperty = cameraSettings["SequenceCircularModeEnable"];
							bool isCirular = (ImageSavingMode.GetValueAsEnum() ==
								HighSpeedAcquisitionImageSavingMode.SaveWhileAcquiring);
							if ((bool)circularModeProperty.SynchronousGetValue(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds) != isCirular)
							{
								circularModeProperty.Value = isCirular;
								DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
							}
						}
					}
		}

		/// <summary>
		/// This removes the value links set up by _AddDependencies so FromXml can load values
		/// without each one triggering recalculation.
		/// </summary>
		private void _ClearDependencies()
		{
			Duration.ClearAllDependencies();
			AcquireStateAccess.ClearAllDependencies();
			Exposure.ClearAllDependencies();
		}

		private void _CalculateNumberOfTimePoints(Facets facets)
		{
			if (facets == Facets.Value)
			{
				if (Exposure.GetValue() > 0.0)
				{
					// The count truncates toward zero. For example, Duration 1000 with Exposure 30
					// gives 33 frames. The call is skipped when Exposure is 0.
					NumberOfTimePoints.Value = (int)(Duration.GetValue() / Exposure.GetValue());
				}
			}
		}
		private void _CalculateDuration(Facets facets)
		{
			if (facets == Facets.Value)
			{
				// For example, Exposure 10 with 50 frames gives Duration 500. The limiter then
				// rounds this to a multiple of Exposure.
				Duration.SetValue(Exposure.GetValue() * NumberOfTimePoints.GetValue());
			}
		}

		// This method handles the shutter click event.
		private void _ToggleShutter(object obj)
		{
			// Propagation first ensures the chosen setting is the manager's selected one and that
			// the shutter parameter's modifiability is current.
			_PropagateIlluminationSetting();
			if (InitialIlluminationSetting.IsModifiable)
			{
				// Open the shutters if the parameter is checked, close the shutters if the parameter is unchecked.
				bool transition = AreInitialIlluminationShuttersOpen.GetValue();
				// Shutters are only driven when the requested state differs from the global
				// shutter state, so repeated clicks do not resend commands.
				if (transition != IlluminationSetting.IsShutterOpen)
				{
					if (transition)
					{
						InitialIlluminationSetting.OpenAllActiveShutters();
					}
					else
					{
						InitialIlluminationSetting.CloseAllActiveShutters();
					}
				}
			}
		}

		// This method puts the currently selected illumination setting to
		// use by making it the current illumination setting in the background illumination
		// setting collection
		private void _PropagateIlluminationSetting()
		{
			// If there is an active illumination setting and it is active, make the active
			// shutters openable. Otherwise close the active shutters and make the active
			// shutters not openable.
			if (InitialIlluminationSetting != null && InitialIlluminationSetting.IsModifiable)
			{
				// Only a modifiable, non-null setting lets the user open shutters.
				AreInitialIlluminationShuttersOpen.SetIsModifiable(true);
			}
			else
			{
				// The parameter is made modifiable briefly so its value can be set to false, then
				// it is locked again. This leaves it unchecked and read-only.
				AreInitialIlluminationShuttersOpen.SetIsModifiable(true);
				AreInitialIlluminationShuttersOpen.SetValue(false);
				AreInitialIlluminationShuttersOpen.SetIsModifiable(false);
			}

			// This makes the chosen setting the manager's active selection. It is assigned only on
			// a mismatch to avoid redundant selection changes.
			if (InitialIlluminationSetting != AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter)
			{
				AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter =
					this._initialIlluminationSetting;
			}
		}

		// This method updates the value of the "AreInitialIlluminationShuttersOpen" parameter
		// to represent the current state of the Illimination Shutters.
		private void _HandleShutterStateChanged(object sender, EventArgs e)
		{
			// Set the UI only if the user can set it and the underlying shutter state doesn't match the UI.
			if (AreInitialIlluminationShuttersOpen.GetValue() != IlluminationSetting.IsShutterOpen &&
				AreInitialIlluminationShuttersOpen.GetIsModifiable())
			{
				// Only update if we're in modify mode, or we're in monitoring mode and we were requested to
				// open shutters. When opening the shutters for the first time (monitor mode), the UI should
				// have been created when the shutters were opened.
				if (!IlluminationSetting.IsShutterOpen ||
					AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter ==
					 this._initialIlluminationSetting)
				{
					// The UI mirrors a shutter closing from any source. It mirrors an opening only
					// when this suite's setting is the selected one.
					this.AreInitialIlluminationShuttersOpen.Value = IlluminationSetting.IsShutterOpen;
				}
			}
		}

		/// <summary>
		/// Writes the ParameterSuite to xml.
		/// </summary>
		/// <param name="xmlWriter">
		/// System.Xml.XmlWriter for the xml to be written to.
		/// </param>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Method[@name="ToXml"]/*' />
		public override void ToXml(XmlWriter xmlWriter)
		{
			// When the setting is null, the last stored name is written unchanged.
			if (InitialIlluminationSetting != null)
			{
				this._initialIlluminationSettingName.SetValue(InitialIlluminationSetting.Name.GetValue());
			}

			base.ToXml(xmlWriter);
		}

		/// <summary>
		/// Loads a ParameterSuite from an XML file.
		/// </summary>
		/// <remarks>
		/// All parameters within the ParameterSuite must be initialized before FromXml is called.
		/// </remarks>
		/// <param name="xmlElement">
		/// The <see cref="XElement"/> that includes the parameter suite values.
		/// </param>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Method[@name="FromXml"]/*' />
		public override void FromXml(XElement xmlElement)
		{
			// Dependencies are cleared before loading so each loaded value does not recalculate
			// the others. Duration is then derived from the loaded exposure and frame count, and
			// the links are restored last.
			_ClearDependencies();
			base.FromXml(xmlElement);

			_ApplyIlluminationSettingName();

			this._CalculateDuration(Facets.Value);
			_SetCircularMode(Facets.Value);
			_AddDependencies();
		}

		/// <summary>
		/// An unknown or missing saved name falls back to the "&lt; None &gt;" setting.
		/// </summary>
		private void _ApplyIlluminationSettingName()
		{
			AcquisitionManager manager = AcquisitionManager.Manager;
			IlluminationSetting setting =
				manager.GetIlluminationSettingByName(this._initialIlluminationSettingName.GetValue());
			if (setting != null)
			{
				this.InitialIlluminationSetting = setting;
			}
			else
			{
				this.InitialIlluminationSetting = manager.GetIlluminationSettingByName("< None >");
			}
		}

		/// <summary>
		/// Unsubscribes from event handler when this module is unloaded.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='Class[@name="HighSpeedAcquisitionSettings"]/Method[@name="Shutdown"]/*' />
		public void Shutdown()
		{
			IlluminationSetting.ShutterOpenStateChanged -= _HandleShutterStateChanged;

			AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged -=
				_HandleIlluminationSettingCollectionChanged;

			_ClearDependencies();
		}

		/// <summary>
		/// This limiter keeps Duration at a non-negative whole multiple of Exposure. It rounds up
		/// when growing and down when shrinking, so the derived frame count stays integral.
		/// </summary>
		private class HighSpeedAcquisitionDurationLimiter : IParameterLimit
		{
			private readonly ValueParameter<double> _exposure;
			private ValueParameter<double> _duration;

			public HighSpeedAcquisitionDurationLimiter(HighSpeedAcquisitionSettings highSpeedAcquisitionSettings)
			{
				if (highSpeedAcquisitionSettings == null)
					throw new ArgumentNullException("highSpeedAcquisitionSettings");

				// When the limiter is built from the constructor, Duration is still null here.
				// CurrentDuration supplies it afterwards.
				this._duration = highSpeedAcquisitionSettings.Duration;
				this._exposure = highSpeedAcquisitionSettings.Exposure;
			}

			public ValueParameter<double> CurrentDuration
			{
				set { this._duration = value; }
			}

			public bool IsValid(IComparable testValue)
			{
				// Only strictly positive durations are valid, although LimitValue can return 0.
				return testValue.CompareTo(0.0) > 0;
			}

			public object LimitValue(object testValue)
			{
				if (testValue.GetType() != typeof(Double))
				{
					throw new ArgumentException("Expected double", "testValue");
				}
				// Account for when the camera is not sequence capable.
				if (_duration == null)
					return _exposure.GetValue();

				// Account for a divide by 0.0;
				if (_exposure.GetValue() == 0.0)
					return 0.0;

				Double value = (Double)testValue;
				// The rounding direction follows the direction of the edit, compared with the
				// current duration.
				bool moreThanDuration = value > _duration.GetValue();
				Double returnValue = value;
				if (value < 0.0)
				{
					returnValue = 0.0;
				}
				if (moreThanDuration)
				{
					// For example, with Exposure 10 and current Duration 95, entering 123 gives
					// ceil(12.3)*10 = 130, and entering 87 gives floor(8.7)*10 = 80.
					returnValue = Math.Ceiling(returnValue / _exposure.GetValue()) * _exposure.GetValue();
				}
				else
				{
					returnValue = Math.Floor(returnValue / _exposure.GetValue()) * _exposure.GetValue();
				}

				return returnValue;
			}
		}
	}
}
