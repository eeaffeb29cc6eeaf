/*
 * Entitlement source that can report it has no identified origin.
 */
namespace GALRARIX.Licensing.Hasp.ActivationHistory
{
	public interface IHaspEntitlementSource : IEntitlementSource
	{
		bool IsUnidentifiedSource { get; }
	}
}
