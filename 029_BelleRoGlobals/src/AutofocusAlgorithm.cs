/*
 * Selects the focus scoring method, Brenner or directional average.
 */
namespace BelleRo.Globals
{
    public enum AutofocusAlgorithm
    {
        BrennerAlgorithm,
        DirectionalAverageAlgorithm,
    }
}
