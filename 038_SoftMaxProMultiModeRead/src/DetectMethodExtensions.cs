/*
 * Applies automix shaking settings from read-type settings to a read: shaking between kinetic
 * reads is set on the detect method, and shaking before the first read is set on the instrument's
 * shared Shaker. Each shake mode and intensity is mapped by enum member name, so a name with no
 * matching member makes Enum.Parse throw.
 */
using System;

using Apex.Device;
using Apex.Extensibility.Interfaces;

using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead
{
	internal static class DetectMethodExtensions
	{
		internal static void ApplyAutomix(
			this IDetectMethod method,
			Shaker shaker,
			IReadTypeBasedInternalSettings readTypeBasedInternalSettings)
		{
			// No automix settings in this read type means nothing is changed on either the method
			// or the shaker.
			var automixSettings = InternalReadTypeSettingsConverter.ExtractSettings<IAutomixSettings>(readTypeBasedInternalSettings);
			if(automixSettings == null)
				return;

			// Between-reads shaking only applies to kinetic reads, since a single read has no
			// interval between reads.
			if(automixSettings.IsKinetic && automixSettings.IsShakeBetweenReads)
			{
				method.Shaking.Type = (ShakeTypes)Enum.Parse(typeof(ShakeTypes), automixSettings.BetweenReadsShakeMode.ToString());
				method.Shaking.Intensity.Value =
					(ShakeIntensity)Enum.Parse(typeof(ShakeIntensity), automixSettings.BetweenReadsShakeIntensity.ToString());
				method.Shaking.Duration.Value = automixSettings.BetweenReadsReadDuration;
			}

			// The before-first-read shake is set on the shaker, not the method, and is left
			// untouched unless selected.
			if(!automixSettings.BeforeFirstReadSelected)
				return;
			if(!automixSettings.IsKinetic)
			{
				shaker.Type = (ShakeTypes)Enum.Parse(typeof(ShakeTypes), automixSettings.ShakeMode.ToString());
				shaker.Intensity = (ShakeIntensity)Enum.Parse(typeof(ShakeIntensity), automixSettings.ShakeIntensity.ToString());
				shaker.Duration = automixSettings.BeforeFirstReadDuration;
			}
			else // automix kinetic
			{
				shaker.Type = (ShakeTypes)Enum.Parse(typeof(ShakeTypes), automixSettings.ShakeMode.ToString());
				shaker.Intensity = (ShakeIntensity)Enum.Parse(typeof(ShakeIntensity), automixSettings.ShakeIntensity.ToString());
				shaker.Duration = automixSettings.BeforeFirstReadDuration;
			}
		}
	}
}
