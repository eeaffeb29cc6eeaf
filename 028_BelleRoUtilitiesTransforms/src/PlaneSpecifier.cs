namespace BelleRo.Utilities.Transforms {
   using System;
   using System.Xml.Linq;
   using BelleRo.Utilities.BaseTypes;
   using BelleRo.Utilities.Parameters;

   /// <summary>
   /// Holds the time, z, and stage positions, as current, specified by the user, or relative.
   /// This class is meant for the translation of relative plane locations, or locations in between,
   /// into absolute plane locations.  For instance, the current plot point might be "current time",
   /// step 10 of z, and step 3 of stage.
   /// </summary>
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class PlaneSpecifier : ParameterSuite {
      private const string TimePointSpecifierId = "timePointSpecifier";
      private const string SpecifiedTimePointId = "specifiedTimePoint";
      private const string ZStepSpecifierId = "zPointSpecifier";
      private const string SpecifiedZStepId = "specifiedZStep";
      private const string StagePointSpecifierId = "stagePointSpecifier";
      private const string SpecifiedStagePointId = "specifiedStagePoint";

      /// <summary>Represents how the time point will be identified</summary>
      public FixedEnumParameter<DimensionSpecifier> TimePointSpecifier { get; private set; }

      /// <summary>Represents the specified time point number.</summary>
      public ValueParameter<int> TimePointNumber { get; private set; }

      /// <summary>
      /// Represents how the z step will be identified.
      /// </summary>
      public FixedEnumParameter<DimensionSpecifier> ZStepSpecifier { get; private set; }

      /// <summary>Represents the specified z step number.</summary>
      public ValueParameter<int> ZStepNumber { get; private set; }

      /// <summary>Represents how the stage point will be identified.</summary>
      public FixedEnumParameter<DimensionSpecifier> StagePointSpecifier { get; private set; }

      /// <summary>Represents the specified stage point number.</summary>
      public ValueParameter<int> StagePointNumber { get; private set; }

      /// <summary>
      /// Implements the base class method to handle the xml once it has been parsed.
      /// </summary>
      /// <param name="xmlElement">The xml describing this and its parameters.</param>
      public override void FromXml(XElement xmlElement) {
         // Loading from XML replaces the specifier values, so modifiability is recomputed after
         // the base parse rather than relying on dependency callbacks.
         base.FromXml(xmlElement);
         _SetModifiability(TimePointSpecifier, TimePointNumber);
         _SetModifiability(ZStepSpecifier, ZStepNumber);
         _SetModifiability(StagePointSpecifier, StagePointNumber);
      }

      /// <summary>
      /// The number is editable only for Specified and Relative, the two modes that read it; for
      /// Current, First and Last its value is ignored.
      /// </summary>
      private void _SetModifiability(FixedEnumParameter<DimensionSpecifier> specifier, ParameterBase number) {
         number.SetIsModifiable(specifier.GetValueAsEnum() == DimensionSpecifier.Specified || specifier.GetValueAsEnum() == DimensionSpecifier.Relative);
      }

      /// <summary>
      /// Constructs a new <see cref="PlaneSpecifier"/>
      /// </summary>
      public PlaneSpecifier()
         : base("planeSpecifier", UserStrings.PlaneSpecifierDisplayName) {
         TimePointSpecifier = FixedEnumParameter<DimensionSpecifier>.Create(this, TimePointSpecifierId, UserStrings.TimePointSpecifierDisplayName, UserStrings.TimePointSpecifierDescription, (int)DimensionSpecifier.Current);
         // Specifiers and numbers are persisted so that FromXml can restore them by these ids;
         // changing an id string breaks saved settings.
         TimePointSpecifier.SetIsPersistent(true);
         TimePointNumber = ValueParameter<int>.Create(this, SpecifiedTimePointId, string.Empty, UserStrings.TimePointNumberDescription, 0);
         TimePointNumber.SetIsPersistent(true);
         // Each number re-checks its modifiability when its specifier's value changes, so the
         // two stay in step after user edits.
         TimePointNumber.AddDependencyOn(TimePointSpecifier, delegate(Facets facet) {
            if (facet == Facets.Value) {
               _SetModifiability(TimePointSpecifier, TimePointNumber);
            }
         });
         ZStepSpecifier = FixedEnumParameter<DimensionSpecifier>.Create(this, ZStepSpecifierId, UserStrings.ZStepSpecifierDisplayName, UserStrings.ZStepSpecifierDescription, (int)DimensionSpecifier.Current);
         ZStepSpecifier.SetIsPersistent(true);
         ZStepNumber = ValueParameter<int>.Create(this, SpecifiedZStepId, string.Empty, UserStrings.ZStepNumberDescription, 0);
         ZStepNumber.SetIsPersistent(true);
         ZStepNumber.AddDependencyOn(ZStepSpecifier, delegate(Facets facet) {
            if (facet == Facets.Value) {
               _SetModifiability(ZStepSpecifier, ZStepNumber);
            }
         });
         StagePointSpecifier = FixedEnumParameter<DimensionSpecifier>.Create(this, StagePointSpecifierId, UserStrings.StagePointSpecifierDisplayName, UserStrings.StagePointSpecifierDescription, (int)DimensionSpecifier.Current);
         StagePointSpecifier.SetIsPersistent(true);
         StagePointNumber = ValueParameter<int>.Create(this, SpecifiedStagePointId, string.Empty, UserStrings.StagePointNumberDescription, 0);
         StagePointNumber.SetIsPersistent(true);
         StagePointNumber.AddDependencyOn(StagePointSpecifier, delegate(Facets facet) {
            if (facet == Facets.Value) {
               _SetModifiability(StagePointSpecifier, StagePointNumber);
            }
         });
         // Applies the initial rule once, since the defaults are Current and no dependency has
         // fired yet; all three numbers start out read-only.
         _SetModifiability(TimePointSpecifier, TimePointNumber);
         _SetModifiability(ZStepSpecifier, ZStepNumber);
         _SetModifiability(StagePointSpecifier, StagePointNumber);
      }

      /// <summary>
      /// Translates the 'relative' plane locations stored here into absolute plane locations, relative to the current time, z, and stage point.
      /// </summary>
      /// <param name="currentLocation">The current location.</param>
      public SinglePlaneLocation GetAbsolutePlaneLocation(PlaneLocation currentLocation) {
         int zStep = _SpecifierToValue(currentLocation.ZStep, ZStepSpecifier.GetValueAsEnum(), ZStepNumber.GetValue());
         int timeStep = _SpecifierToValue(currentLocation.TimeStep, TimePointSpecifier.GetValueAsEnum(), TimePointNumber.GetValue());
         int stageStep = _SpecifierToValue(currentLocation.StageStep, StagePointSpecifier.GetValueAsEnum(), StagePointNumber.GetValue());
         // Channel has no specifier in this class, so it is always taken from the current
         // location.
         int channelStep = currentLocation.ChannelStep;

         return new SinglePlaneLocation(zStep, timeStep, channelStep, stageStep);
      }

      /// <summary>
      /// Maps one dimension's specifier to an absolute index. Example: current 5, Relative with -7
      /// gives 0 because of the clamp; Relative with +2 gives 7.
      /// </summary>
      private int _SpecifierToValue(int currentPosition, DimensionSpecifier specifier, int stepModifier) {
         switch (specifier) {
            case DimensionSpecifier.First:
               return 0;
            case DimensionSpecifier.Last:
               // int.MaxValue is handed on as the position for "last"; nothing here bounds it by
               // the real count, so whatever reads the returned location has to clamp it.
               return int.MaxValue;
            case DimensionSpecifier.Specified:
               // The stored number is returned as is, with no lower bound, so a negative number is
               // passed through unchanged.
               return stepModifier;
            case DimensionSpecifier.Relative:
               // The sum is clamped at 0 from below only, so a relative move can never yield a
               // negative index; the upper end is not limited.
               return Math.Max(0, currentPosition + stepModifier);
            case DimensionSpecifier.Current:
               return currentPosition;
            // An unknown specifier value falls back to the current position rather than throwing.
            default:
               return currentPosition;
         }
      }
   }
}
