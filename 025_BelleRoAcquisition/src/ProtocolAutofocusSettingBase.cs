/*
 * Serves as the base for autofocus settings built from a rate, a frequency and a used flag, whose
 * modifiability is governed by state access parameters. AutofocusRate is editable only when the
 * frequency is Nplanes. That is recomputed when the frequency changes, at the end of construction
 * and after loading XML. IsAutofocusUsed is modifiable only as the acquire state, the enable state
 * and the autofocus Z motor's client connection allow. The enable state follows whether
 * IsAutofocusUsed is available. Derived classes reach the enable state through the protected
 * property.
 */
using System;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Globals;
using System.Xml.Linq;

namespace BelleRo.Acquisition
{
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public abstract class ProtocolAutofocusSettingBase : ParameterSuite
   {
      private const String AutofocusFrequencyID = "AutofocusFrequency";
      private const String AutofocusRateID      = "AutofocusRate";
      private const String IsAutofocusUsedID    = "IsAutofocusUsed";
      private const String AcquireStateAccessID = "AcquireStateAccess";
      private const String EnableStateAccessID  = "EnableStateAccess";

      /// <summary>
      /// Exposed to derived classes so they can hang their own parameters on the same enable gate.
      /// </summary>
      protected StateAccessParameter EnableStateAccess { get; private set; }

      protected ProtocolAutofocusSettingBase(String id, String displayName) : base(id, displayName)
      {            
         // The rate starts at 1 and the frequency at enum value 0.
         AutofocusRate      = ValueParameter<Int32>.Create(this, AutofocusRateID,
                                                           UserStrings.AutofocusRateDisplayName,
                                                           UserStrings.AutofocusRateDescription,
                                                           Facets.Available | Facets.ModifiableInternally, 1);
         AutofocusFrequency = FixedEnumParameter<AutofocusFrequency>.Create(this, AutofocusFrequencyID,
                                                                            UserStrings.AutofocusFrequencyDisplayName,
                                                                            UserStrings.AutofocusFrequencyDescription,
                                                                            Facets.Invisible | Facets.Available | Facets.ModifiableInternally, 0);
         IsAutofocusUsed    = ValueParameter<Boolean>.Create(this, IsAutofocusUsedID,
                                                             UserStrings.IsAutofocusUsedDisplayName,
                                                             UserStrings.IsAutofocusUsedDescription,
                                                             Facets.Invisible | Facets.Available | Facets.ModifiableInternally, false);

         // Any frequency change recomputes whether the rate may be edited.
         AutofocusRate.AddDependencyOn(AutofocusFrequency, _SetModifiableStateOfAutofocusRate);
         
         AcquireStateAccess = StateAccessParameter.Create(this, AcquireStateAccessID, Facets.Invisible);
         EnableStateAccess  = StateAccessParameter.Create(this, EnableStateAccessID);
         EnableStateAccess.AddDependencyOn(IsAutofocusUsed, _HandleIsAutofocusUsedChanged);

         AutofocusRate.AddModifiableDependencyOn(EnableStateAccess);
         AutofocusFrequency.AddModifiableDependencyOn(EnableStateAccess);

         AutofocusRate.AddModifiableDependencyOn(AcquireStateAccess);
         AutofocusFrequency.AddModifiableDependencyOn(AcquireStateAccess);

         IsAutofocusUsed.AddModifiableDependencyOn(AcquireStateAccess);
         IsAutofocusUsed.AddModifiableDependencyOn(EnableStateAccess);
         // Reads AcquisitionManager.Manager.AutofocusZMotor, so the manager and its motor must
         // exist before a derived setting is constructed.
         IsAutofocusUsed.AddModifiableDependencyOn(AcquisitionManager.Manager.AutofocusZMotor.ClientConnectedStateAccess);
         _UpdateAutofocusRateModifiableState();
      }

      private void _HandleIsAutofocusUsedChanged(Facets facets)
      {
         // Only availability changes count; the flag's value does not affect the enable state
         // here.
         if (facets == Facets.Available)
         {
            EnableStateAccess.SetIsModifiable(IsAutofocusUsed.GetIsAvailable());
         }
      }

      private void _UpdateAutofocusRateModifiableState()
      {
         // Example: with frequency Nplanes the rate becomes modifiable; any other frequency locks
         // it.
         var isModifiable = AutofocusFrequency.GetValue() == (Int32)BelleRo.Globals.AutofocusFrequency.Nplanes;
         if (AutofocusRate.GetIsModifiable() != isModifiable) // Avoid calling if already set.
         {
            AutofocusRate.SetIsModifiable(isModifiable);
         }
      }

      private void _SetModifiableStateOfAutofocusRate(Facets facet)
      {
         _UpdateAutofocusRateModifiableState();
      }

      public override void FromXml(XElement xmlElement)
      {
         // Loads the "suite" element, then reapplies the rate's modifiability, because the loaded
         // frequency may differ from the one before.
         FromXmlPrologue(xmlElement, "suite");
         FromXmlBody(xmlElement);
         _UpdateAutofocusRateModifiableState();
      }


      #region Public API
      public StateAccessParameter                  AcquireStateAccess { get; private set; }
      public FixedEnumParameter<AutofocusFrequency> AutofocusFrequency { get; private set; }
      public ValueParameter<Int32>                  AutofocusRate      { get; private set; }
      public ValueParameter<Boolean>                IsAutofocusUsed    { get; private set; }

      /// <summary>
      /// Clears the rate's dependency on the frequency before clearing the suite; derived classes
      /// can override to release their own parameters.
      /// </summary>
      public virtual void Shutdown()
      {
         AutofocusRate.ClearAllDependencies();
         Clear();
      }
      #endregion
   }
}
