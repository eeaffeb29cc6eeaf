using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// A single plane location.
   /// </summary>
   [CLSCompliant(true)]
   public class SinglePlaneLocation : PlaneLocation {

      /// <summary>
      /// This is created lazily on first access to Default and then shared by all callers.
      /// </summary>
      private static SinglePlaneLocation s_defaultSinglePlaneLocation;

      /// <summary>
      /// Construct a new instance.
      /// </summary>
      ///
      /// <param name="zStep">The z step.</param>
      /// <param name="timeStep">The time step.</param>
      /// <param name="channelStep">The channel step.</param>
      /// <param name="stageStep">The stage step.</param>
      ///
      public SinglePlaneLocation(int zStep, int timeStep, int channelStep, int stageStep) : base(zStep, timeStep, channelStep, stageStep, _ValidatePosition) {
         }

      /// <summary>
      /// Get a default SinglePlaneLocation.
      /// </summary>
      public static SinglePlaneLocation Default {
         get {
            // Concurrent first access may each build an instance. Every such instance is the
            // location with all four steps at zero.
            return s_defaultSinglePlaneLocation ??
               (s_defaultSinglePlaneLocation = new SinglePlaneLocation(0, 0, 0, 0));
            }
         }

      /// <summary>
      /// This is the rule passed to the base for each step. Zero and positive steps pass, and any
      /// negative step fails.
      /// </summary>
      private static bool _ValidatePosition(int position) {
         return position >= 0;
         }

      /// <summary>
      /// Make a copy of this instance.
      /// </summary>
      ///
      /// <returns>The new copy.</returns>
      public override PlaneLocation Clone() {
         // This is a shallow copy, so fields are copied as they stand and referenced objects are
         // shared.
         return (PlaneLocation)MemberwiseClone();
         }

      /// <summary>
      /// Get a value indicating whether this instance represents a SinglePlaneLocation.
      /// </summary>
      public override bool IsSingle {
         get {
            return true;
            }
         }
      }
   }
