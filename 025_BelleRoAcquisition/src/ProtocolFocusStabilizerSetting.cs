/*
 * Adapts a FocusStabilizerSetting into a protocol autofocus setting by registering it as a
 * parameter and tying its parameters' modifiability and availability to the base class's enable
 * and usage parameters. The constructor wires these dependencies and syncs availability once.
 * FromXml syncs availability again after loading. Shutdown clears dependencies on the involved
 * parameters before delegating to the base.
 */
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Hardware;
using BelleRo.PersistentStorage;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Core;

namespace BelleRo.Acquisition
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class ProtocolFocusStabilizerSetting : ProtocolAutofocusSettingBase
	{
		private const string ProtocolFocusStabilizerSettingID = "ProtocolFocusStabilizerSetting";

		public ProtocolFocusStabilizerSetting(FocusStabilizerSetting setting) : 
			base(ProtocolFocusStabilizerSettingID, UserStrings.AcquisitionAutofocusDisplayName)
		{
			this.FocusStabilizerSetting = setting;
			AddParameter(FocusStabilizerSetting);

			// IsAutofocusUsed's modifiability is tied to the stabilizer state access, and the next
			// line registers the handler that mirrors its availability.
			IsAutofocusUsed.AddModifiableDependencyOn(this.FocusStabilizerSetting.FocusStabilizerStateAccess);
			IsAutofocusUsed.AddDependencyOn(this.FocusStabilizerSetting.FocusStabilizerStateAccess, _HandleFocusStabilizerStateAccessChanged);
			// The four stabilizer values are made modifiable in dependence on the base
			// EnableStateAccess.
			FocusStabilizerSetting.ContinuousFrequencyInSeconds.AddModifiableDependencyOn(EnableStateAccess);
			FocusStabilizerSetting.ContinuousOffset.AddModifiableDependencyOn(EnableStateAccess);
			FocusStabilizerSetting.OneShotOffset.AddModifiableDependencyOn(EnableStateAccess);
			FocusStabilizerSetting.OneShotRange.AddModifiableDependencyOn(EnableStateAccess);

            // Invoking the handler directly sets the initial availability, since no change
            // notification has fired yet.
            _HandleFocusStabilizerStateAccessChanged(Facets.Available);
		}

		private void _HandleFocusStabilizerStateAccessChanged(Facets facets)
		{
			// Only availability changes are mirrored, and other facets are ignored.
			if(facets == Facets.Available)
			{
				IsAutofocusUsed.SetIsAvailable(FocusStabilizerSetting.FocusStabilizerStateAccess.GetIsAvailable());
			}
		}
		#region Properties
        public FocusStabilizerSetting FocusStabilizerSetting { get; private set; }
		#endregion

		#region API
		public override void Shutdown()
		{
			FocusStabilizerSetting.ContinuousFrequencyInSeconds.ClearAllDependencies();
			FocusStabilizerSetting.ContinuousOffset.ClearAllDependencies();
			FocusStabilizerSetting.OneShotOffset.ClearAllDependencies();
			FocusStabilizerSetting.OneShotRange.ClearAllDependencies();
            AutofocusFrequency.ClearAllDependencies();
            EnableStateAccess.ClearAllDependencies();
            IsAutofocusUsed.ClearAllDependencies();

			base.Shutdown();
		}

		public override void FromXml(XElement xmlElement)
		{
			FromXmlPrologue(xmlElement, "suite");
			FromXmlBody(xmlElement);

            // Loading may change state without a notification, so availability is re-synchronized.
            _HandleFocusStabilizerStateAccessChanged(Facets.Available);
		}
		#endregion
	}
}
