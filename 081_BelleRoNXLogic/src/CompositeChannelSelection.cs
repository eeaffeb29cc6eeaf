/*
 * Selects all, source-only or result-only channels of a composite.
 */
namespace BelleRo.NX.Logic
{
    public enum CompositeChannelSelection { AllChannels, SourceChannels, ResultChannels };
}
