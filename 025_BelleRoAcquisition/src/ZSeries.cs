namespace BelleRo.Acquisition
{
	using System;
	using System.Xml.Linq;

	using BelleRo.Utilities;
	using BelleRo.Utilities.BaseTypes;
	using BelleRo.Utilities.Parameters;

	/// <summary>
	/// Represents the Z series of the multi-dimensional acquisition protocol.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class ZSeries : ProtocolSeriesBase, IProtocolSeriesInternal
	{
		/// <summary>
		/// Initializes a new instance of the ZSeries class.
		/// </summary>
		/// <exception cref="ArgumentNullException"> Protocol is null.</exception>
		public ZSeries(IAcquisitionProtocol protocol) : base (ZSeriesID)
		{
			if (protocol == null)
			{
				throw new ArgumentNullException("protocol");
			}

			// IsSeriesUsed is made persistent so whether the Z series is on survives session save
			// and load.
			this.IsSeriesUsed.SetIsPersistent(true);

			this.ZNestedWithinChannel = ValueParameter<bool>.Create(this, ZNestedWithinChannelID, UserStrings.ZNestedWithinChannelDisplayName, UserStrings.ZNestedWithinChannelDescription, Facets.DefaultFlags, false, null, null);
			// StepSize must stay at least 0.001 microns, which keeps the divisions by step size in
			// the range and step-count calculations away from zero.
			this.StepSize = ValueParameter<double>.Create(this, ZStepSizeID, UserStrings.ZStepSizeDisplayName, UserStrings.ZStepSizeDescription, Facets.DefaultFlags, 1, new FixedLimitDouble(0.001, double.MaxValue), null);
			this.Range = ValueParameter<double>.Create(this, ZRangeID, UserStrings.ZRangeDisplayName, UserStrings.ZRangeDescription, Facets.DefaultFlags, 1, new FixedLimitDouble(0, double.MaxValue), null);
			this.EnableStateAccess = BelleRo.Utilities.Parameters.StateAccessParameter.Create(this, EnableStateAccessID, default(Facets));
			this.AcquireStateAccess = StateAccessParameter.Create(this, AcquireStateAccessID, Facets.ReadWriteSerialize);

			_acquisitionProtocol = protocol;

			// Dependencies are wired before the first update so the initial step count is computed
			// through the same handlers later edits use.
			this._CreateDependencies();

			this._UpdateParameterDependencies(true);
			// From here the instance is held by the motor's event until Shutdown unsubscribes it.
			AcquisitionManager.Manager.ZSeriesZMotor.ClientParameterConnectionChanged += this._HandleZSeriesZClientParameterChanged;
		}

		private void _CreateDependencies()
		{
			// Range and NumberOfSteps each depend on the other; the _updatingNumberOfSteps flag
			// stops a step-count update from writing Range back.
			this.Range.AddDependencyOn(this.NumberOfSteps, this._HandleNumberOfStepsChanged);
			this.NumberOfSteps.AddDependencyOn(this.StepSize, this._UpdateNumberOfSteps);
			this.NumberOfSteps.AddDependencyOn(this.Range, this._UpdateNumberOfSteps);
			this.EnableStateAccess.AddDependencyOn(this.IsSeriesUsed, this._HandleIsSeriesUsedChanged);
			// Every user-editable parameter is gated by both AcquireStateAccess and
			// EnableStateAccess, so edits are blocked while acquiring or while the series is off.
			this.IsSeriesUsed.AddModifiableDependencyOn(this.AcquireStateAccess);
			this.NumberOfSteps.AddModifiableDependencyOn(this.AcquireStateAccess);
			this.Range.AddModifiableDependencyOn(this.AcquireStateAccess);
			this.StepSize.AddModifiableDependencyOn(this.AcquireStateAccess);
			this.ZNestedWithinChannel.AddModifiableDependencyOn(this.AcquireStateAccess);
			this.IsSeriesUsed.AddModifiableDependencyOn(AcquisitionManager.Manager.ZSeriesZMotor.ClientConnectedStateAccess);
			this.NumberOfSteps.AddModifiableDependencyOn(this.EnableStateAccess);
			this.Range.AddModifiableDependencyOn(this.EnableStateAccess);
			this.StepSize.AddModifiableDependencyOn(this.EnableStateAccess);
			this.ZNestedWithinChannel.AddModifiableDependencyOn(this.EnableStateAccess);
		}

		/// <summary>
		/// Performs shutdown operations.
		/// </summary>
		public void Shutdown()
		{
			// Unsubscribing before clearing dependencies stops a motor connection change from
			// reaching half-removed parameter links.
			AcquisitionManager.Manager.ZSeriesZMotor.ClientParameterConnectionChanged -= this._HandleZSeriesZClientParameterChanged;
			this._RemoveDependencies();
		}

		private void _RemoveDependencies()
		{
			this.Range.ClearAllDependencies();
			this.NumberOfSteps.ClearAllDependencies();
			this.ZNestedWithinChannel.ClearAllDependencies();
			this.StepSize.ClearAllDependencies();
			this.EnableStateAccess.ClearAllDependencies();
			this.AcquireStateAccess.ClearAllDependencies();
			this.IsSeriesUsed.ClearAllDependencies();
		}

		#region Properties

		/// <summary>
		/// Gets a value indicating whether to acquire the Z pos from within the channel level loop [true] or the default, to acquire from within the time level loop [false].
		/// </summary>
		public ValueParameter<bool> ZNestedWithinChannel { get; private set; }

		/// <summary>
		/// Gets or sets the series nested inside this one.
		/// </summary>
		public override ProtocolSeriesBase InnerSeries { get; set; }

		/// <summary>
		/// Gets the size of the range of Zs in microns.
		/// </summary>
		public ValueParameter<double> Range { get; private set; }

		/// <summary>
		/// Gets the size of the distance in microns between steps.
		/// </summary>
		public ValueParameter<double> StepSize { get; private set; }

		/// <summary>
		/// Gets the EnableStateAccess - only used internally to trigger updates when conditions change.
		/// </summary>
		internal StateAccessParameter EnableStateAccess { get; private set; }

		/// <summary>
		/// Gets the AcquireStateAccess parameter that says whether the client parameter is available
		/// while acquiring.
		/// </summary>
		public StateAccessParameter AcquireStateAccess { get; private set; }

		#endregion

		private void _UpdateEnableStateAccessModifiableState()
		{
			// Editing is allowed only when the series is both available (motor connected) and
			// switched on.
			this.EnableStateAccess.SetIsModifiable(this.IsSeriesUsed.GetIsAvailable() && this.IsSeriesUsed.GetValue());
		}

		private void _HandleIsSeriesUsedChanged(Facets facets)
		{
			if ((facets == Facets.Value) || (facets == Facets.Available))
			{
				this._UpdateEnableStateAccessModifiableState();
				this._UpdateParameterDependencies(false);
			}
		}

		private bool _updatingNumberOfSteps;
		private void _HandleNumberOfStepsChanged(Facets facets)
		{
			// Set while the step count is being recomputed from Range and StepSize, so Range is
			// not rewritten from a value that was just derived from it.
			if (_updatingNumberOfSteps)
			{
				return;
			}

			if ((facets == Facets.Value) && this.EnableStateAccess.GetIsModifiable())
			{
				// N steps span N-1 intervals; for example 5 steps at 2 microns give a range of 8.
				// One or zero steps give a range of 0.
				int numberOfSteps = this.NumberOfSteps.GetValue() - 1;
				if (numberOfSteps< 0 )
				{
					numberOfSteps=0;
				}
				double newRange = this.StepSize.GetValue()*numberOfSteps;
				this.Range.SetValue(newRange);
			}
		}

		private double _CalculateActualZRange()
		{
			double totalZRange = this.Range.GetValue();
			if (totalZRange <= 0)
			{
				return 0.0;
			}

			double zStepSpacing = this.StepSize.GetValue();
			// A step larger than the range, or a non-positive range or step, collapses the series
			// to a single plane.
			if (zStepSpacing > totalZRange)
			{
				return 0.0;
			}

			if (zStepSpacing <= 0)
			{
				return 0.0;
			}

			// Range is snapped to a whole number of steps, with halves rounded to even. For
			// example, range 5 and step 2 give 2.5, which rounds to 2, so the actual range is 4.
			double numberOfSteps = Math.Round(totalZRange / zStepSpacing, MidpointRounding.ToEven);
			return numberOfSteps * zStepSpacing;
		}

		private int _GetNumberOfSteps()
		{
			double zStepSpacing = this.StepSize.GetValue();
			if (zStepSpacing <= 0)
			{
				return 1;
			}

			double rawSteps = this._CalculateActualZRange() / zStepSpacing;
			// Convert.ToInt32 rounds to nearest. The range is already a multiple of the step, so
			// this undoes small floating-point error; for example, 4/2 plus 1 gives 3 steps.
			return (Convert.ToInt32(rawSteps) + 1);
		}

		private void _DoUpdateNumberOfSteps()
		{
			// The flag is cleared only if SetValue returns normally; an exception would leave
			// Range updates suppressed afterwards.
			this._updatingNumberOfSteps = true;
			this.NumberOfSteps.SetValue(this._GetNumberOfSteps());
			this._updatingNumberOfSteps = false;
		}

		private void _UpdateNumberOfSteps(Facets facets)
		{
			if (facets == Facets.Value)
			{
				this._DoUpdateNumberOfSteps();
			}
		}

		/// <summary>
		/// Range is captured at MoveToInitialPosition so that edits made during a run do not shift
		/// the offsets.
		/// </summary>
		private double _FrozenRange
		{
			get; set;
		}

		private double _CalculateZOffset()
		{
			if (this._currentZStep > this.NumberOfSteps.GetValue())
			{
				throw new AcquisitionFailureException("Z step exceeded max number of steps");
			}

			// Step 0 means no Z move and gives an offset of 0. Steps 1..N run from -range/2 upward
			// by StepSize; for example, range 4 and step 2 give -2, 0, 2.
			double thisOffset = -this._FrozenRange / 2 * (this._currentZStep <= 0 ? 0 : 1);
			return thisOffset + (this._currentZStep - 1) * (this._currentZStep <= 0 ? 0 : 1) * this.StepSize.GetValue();
		}

		private void _SetIsSeriesUsedStateFromZAvailability()
		{
			bool isAvailable = AcquisitionManager.Manager.ZSeriesZMotor.IsConnected;
			IsSeriesUsed.SetIsAvailable(isAvailable);
		}

		/// <summary>
		/// Update our is used and is available states based on the client parameter
		/// (which typically represents the z motor).
		/// </summary>
		private void _HandleZSeriesZClientParameterChanged(object obj, ClientParameterConnectionChangedEventArgs args)
		{
			if (args.IsClientParameterConnected)
			{
				this._UpdateParameterDependencies(true);
			}
			else
			{
				// On disconnect only availability is cleared; the used value is kept for when the
				// motor returns.
				this.IsSeriesUsed.SetIsAvailable(false);
			}
		}

		/// <summary>
		/// Move to the "Z step -1" position before iteration begins.
		/// </summary>
		public override void MoveToInitialPosition()
		{
			// Step 0 means no Z move yet; the planes' ZStep reads -1 before the first advance.
			this._currentZStep = 0;

			PlaneLocation planeLocation = this._acquisitionProtocol.ProtocolQueue.PlaneLocation;
			planeLocation.ZStep = 0;
			this._acquisitionProtocol.ProtocolQueue.SetZOffset(0);
			this._FrozenRange = 0;

			if (this.IsSeriesUsed.GetIsAvailable() && this.IsSeriesUsed.GetValue())
			{
				planeLocation.ZStep = -1;
				// Range is frozen only when the series is active; otherwise it stays 0, so every
				// offset is 0.
				this._FrozenRange = this._CalculateActualZRange();
			}

			if (this.InnerSeries != null)
			{
				this.InnerSeries.MoveToInitialPosition();
			}
		}

		/// <summary>
		/// Move to the next Z position.
		/// </summary>
		/// <returns>True if we should repeat loops, false if we've finished.</returns>
		public override bool MoveToNextPosition()
		{
			// The inner series steps first; Z advances only after the inner series reports that it
			// wrapped around.
			if (this.InnerSeries != null)
			{
				if (!this.InnerSeries.MoveToNextPosition())
				{
					return false;
				}
			}

			if (this.IsSeriesUsed.GetIsAvailable() && this.IsSeriesUsed.GetValue())
			{
				// Reaching step N means this advance wraps back to 0, which ends the Z sweep.
				if (this._currentZStep == this.NumberOfSteps.GetValue())
				{
					this._acquisitionProtocol.AcquisitionRunningState.IsAtEndOfZ = true;
				}

				return this._AdvanceZStep();
			}

			return true;
		}

		/// <summary>
		/// Move to a specific point within the z series.
		/// Z step of -1 is valid - it corresponds to the position _before_ the z series begins.
		/// </summary>
		void IProtocolSeriesInternal.MoveToPosition(PlaneLocation position)
		{
			// Z step will be -1 for the first z position.
			if ((position.ZStep < -1) || (position.ZStep >= this.NumberOfSteps.GetValue()))
			{
				throw new AcquisitionFailureException(@"MoveToPosition ZStep is out-of-range.");
			}

			IProtocolSeriesInternal internalProtocolSeries = this.InnerSeries as IProtocolSeriesInternal;
			if (internalProtocolSeries != null)
			{
				internalProtocolSeries.MoveToPosition(position);
			}

			if (this.IsSeriesUsed.GetIsAvailable() && this.IsSeriesUsed.GetValue())
			{
				this._currentZStep = position.ZStep;
				if (this._currentZStep < 0)
				{
					// A requested ZStep of -1 maps to step N, so the following advance wraps to 0,
					// the position before the series.
					this._currentZStep = this.NumberOfSteps.GetValue();
				}

				this._AdvanceZStep();
			}
		}

		/// <summary>
		/// This should be the final step in the acquisition.
		/// </summary>
		void IProtocolSeriesInternal.AcquisitionComplete()
		{
			IProtocolSeriesInternal internalProtocolSeries = this.InnerSeries as IProtocolSeriesInternal;
			if (internalProtocolSeries != null)
			{
				internalProtocolSeries.AcquisitionComplete();
			}
		}

		/// <summary>
		/// Advance the current zstep and push any related
		/// actions onto the device queue.
		/// </summary>
		/// <returns>True if iteration should begin again.</returns>
		private bool _AdvanceZStep()
		{
			// Steps cycle through 0..N. Step 0 is the rest state, and steps 1..N are the planes.
			int normalizedStepCount = this.NumberOfSteps.GetValue() + 1;

			// The modulo keeps _currentZStep below normalizedStepCount, so the range check after
			// it cannot fire for valid counts.
			this._currentZStep = (this._currentZStep + 1) % normalizedStepCount;

			if (this._currentZStep == 1)
			{
				this._acquisitionProtocol.AcquisitionRunningState.IsAtStartOfZ = true;
			}

			if (this._currentZStep >= normalizedStepCount)
			{
				throw new AcquisitionFailureException("Z step exceeded max number of steps");
			}

			if (AcquisitionManager.Manager.ZSeriesZMotor.IsConnected)
			{
				PositionSettingItem positionSettingItem = PositionSettingItem.Create(AcquisitionManager.Manager.ZSeriesZMotor.DeviceName);

				// The offset must be set before the item is created, because the item is built
				// with CalculateZPosition, which reads the offset.
				this._acquisitionProtocol.ProtocolQueue.SetZOffset(this._CalculateZOffset());
				ZPositionSettingItem zPositionSettingItem = new ZPositionSettingItem(this._acquisitionProtocol.ProtocolQueue.CalculateZPosition, positionSettingItem);

				this._acquisitionProtocol.ProtocolQueue.Push(zPositionSettingItem);
			}

			PlaneLocation planeLocation = this._acquisitionProtocol.ProtocolQueue.PlaneLocation;
			// PlaneLocation uses zero-based plane indices, so ZStep 1 is plane 0.
			planeLocation.ZStep = this._currentZStep - 1;

			// True when the counter has wrapped, which tells the outer series to advance.
			return this._currentZStep == 0;
		}

		/// <summary>
		/// Update the parameters and update all dependencies which might have been changed by changing the other
		/// dependent parameter
		/// </summary>
		/// <param name="updateEnableState"> Whether to update EnableStateAccess</param>
		private void _UpdateParameterDependencies(bool updateEnableState)
		{
			bool done = false;

			// The step count is recomputed both before and after availability changes, because
			// NumberOfSteps may become modifiable only once the series is enabled; done prevents a
			// second recompute.
			if (this.NumberOfSteps.GetIsModifiable())
			{
				this._DoUpdateNumberOfSteps();
				done = true;
			}

			this._SetIsSeriesUsedStateFromZAvailability();

			if (updateEnableState)
			{
				this._UpdateEnableStateAccessModifiableState();
			}

			if (!done && this.NumberOfSteps.GetIsModifiable())
			{
				this._DoUpdateNumberOfSteps();
			}
		}

		#region Session Persistence Methods

		/// <summary>
		/// Populate the object from an XML element.
		/// </summary>
		public override void FromXml(XElement xmlElement)
		{
			this.FromXmlPrologue(xmlElement, "suite");
			this.FromXmlBody(xmlElement);

			// Derived values are recomputed after load, because the stored step count may not
			// match the loaded range and step size.
			this._UpdateParameterDependencies(true);
		}

		#endregion

		private readonly IAcquisitionProtocol _acquisitionProtocol;
		private int _currentZStep;

		private const string ZSeriesID = "ZSeriesForProtocol";
		private const string ZNestedWithinChannelID = "ZNestedWithinChannel";
		private const string ZRangeID = "Range";
		private const string ZStepSizeID = "StepSize";
		private const string EnableStateAccessID = "EnableStateAccess";
		private const string AcquireStateAccessID = "AcquireStateAccess";
	}
}
