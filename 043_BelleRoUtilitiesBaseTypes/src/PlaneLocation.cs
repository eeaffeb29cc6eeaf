using System;
using System.Globalization;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// The location of a plane in a dataset: its z, time, channel and stage steps.
   /// </summary>
   /// <remarks>
   /// <para>A step of -1 stands for every step of that dimension, so (z, t, -1, s) is the
   /// composite of all channels of one plane.</para>
   /// </remarks>
   [CLSCompliant(true)]
   public class PlaneLocation {

      /// <summary>
      /// The rule every step must pass, given by the constructor.
      /// </summary>
      private readonly Func<int, bool> _validatePosition;

      private int _zStep;
      private int _timeStep;
      private int _channelStep;
      private int _stageStep;

      /// <summary>
      /// Construct a new instance.
      /// </summary>
      ///
      /// <param name="zStep">The z step.</param>
      /// <param name="timeStep">The time step.</param>
      /// <param name="channelStep">The channel step.</param>
      /// <param name="stageStep">The stage step.</param>
      public PlaneLocation(int zStep, int timeStep, int channelStep, int stageStep) : this(zStep, timeStep, channelStep, stageStep, _IsStepOrAll) {
         }

      /// <summary>
      /// Construct a new instance whose steps must pass a rule.
      /// </summary>
      ///
      /// <param name="zStep">The z step.</param>
      /// <param name="timeStep">The time step.</param>
      /// <param name="channelStep">The channel step.</param>
      /// <param name="stageStep">The stage step.</param>
      /// <param name="validatePosition">The rule each step must pass, now and on every later set.</param>
      protected PlaneLocation(int zStep, int timeStep, int channelStep, int stageStep, Func<int, bool> validatePosition) {
         _validatePosition = validatePosition;
         Initialize(zStep, timeStep, channelStep, stageStep);
         }

      /// <summary>
      /// Zero and positive steps name one step; -1 names them all.
      /// </summary>
      private static bool _IsStepOrAll(int position) {
         return position >= -1;
         }

      /// <summary>
      /// Get or set the z step.
      /// </summary>
      public int ZStep {
         get {
            return _zStep;
            }
         set {
            _zStep = _Validated(value);
            }
         }

      /// <summary>
      /// Get or set the time step.
      /// </summary>
      public int TimeStep {
         get {
            return _timeStep;
            }
         set {
            _timeStep = _Validated(value);
            }
         }

      /// <summary>
      /// Get or set the channel step.
      /// </summary>
      public int ChannelStep {
         get {
            return _channelStep;
            }
         set {
            _channelStep = _Validated(value);
            }
         }

      /// <summary>
      /// Get or set the stage step.
      /// </summary>
      public int StageStep {
         get {
            return _stageStep;
            }
         set {
            _stageStep = _Validated(value);
            }
         }

      /// <summary>
      /// Get a value indicating whether this instance names a single plane, that is, whether no
      /// step is -1.
      /// </summary>
      public virtual bool IsSingle {
         get {
            return ZStep >= 0 && TimeStep >= 0 && ChannelStep >= 0 && StageStep >= 0;
            }
         }

      /// <summary>
      /// Set all four steps.
      /// </summary>
      ///
      /// <param name="zStep">The z step.</param>
      /// <param name="timeStep">The time step.</param>
      /// <param name="channelStep">The channel step.</param>
      /// <param name="stageStep">The stage step.</param>
      public void Initialize(int zStep, int timeStep, int channelStep, int stageStep) {
         ZStep = zStep;
         TimeStep = timeStep;
         ChannelStep = channelStep;
         StageStep = stageStep;
         }

      /// <summary>
      /// Copy the four steps of another location into this one.
      /// </summary>
      ///
      /// <param name="other">The location to copy from.</param>
      public void CopyValuesFrom(PlaneLocation other) {
         Initialize(other.ZStep, other.TimeStep, other.ChannelStep, other.StageStep);
         }

      /// <summary>
      /// Make a copy of this instance.
      /// </summary>
      ///
      /// <returns>The new copy.</returns>
      public virtual PlaneLocation Clone() {
         return (PlaneLocation)MemberwiseClone();
         }

      /// <summary>
      /// Get this location as a SinglePlaneLocation.
      /// </summary>
      ///
      /// <exception cref="System.ArgumentOutOfRangeException">A step is -1, so this location names more than one plane.</exception>
      ///
      /// <returns>A new SinglePlaneLocation with the same steps.</returns>
      public SinglePlaneLocation ToSingle() {
         return new SinglePlaneLocation(ZStep, TimeStep, ChannelStep, StageStep);
         }

      /// <summary>
      /// Test if another object is a location with the same four steps.
      /// </summary>
      ///
      /// <param name="obj">The other object to test.</param>
      ///
      /// <returns><code>true</code> if the steps are equal.</returns>
      public override bool Equals(object obj) {
         // A PlaneLocation and a SinglePlaneLocation with the same steps are equal, so either
         // finds the other's entry when used as a key.
         PlaneLocation other = obj as PlaneLocation;
         return other != null && ZStep == other.ZStep && TimeStep == other.TimeStep &&
            ChannelStep == other.ChannelStep && StageStep == other.StageStep;
         }

      /// <summary>
      /// Required override to get the hash code when overriding Equals.
      /// </summary>
      ///
      /// <returns>The hash code.</returns>
      public override int GetHashCode() {
         return ((ZStep * 397 ^ TimeStep) * 397 ^ ChannelStep) * 397 ^ StageStep;
         }

      /// <summary>
      /// String representation.
      /// </summary>
      ///
      /// <returns>The steps in z, time, channel, stage order.</returns>
      public override string ToString() {
         return string.Format(CultureInfo.CurrentCulture, "Z:{0} T:{1} C:{2} S:{3}", ZStep, TimeStep, ChannelStep, StageStep);
         }

      private int _Validated(int position) {
         if (!_validatePosition(position)) {
            throw new ArgumentOutOfRangeException("value", position, "The step is not valid for this plane location.");
            }
         return position;
         }
      }
   }
