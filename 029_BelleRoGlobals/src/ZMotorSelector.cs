/*
 * Chooses between two Z motors; Z1Motor is the zero default.
 */
namespace BelleRo.Globals
{
    public enum ZMotorSelector
    {
        Z1Motor,
        Z2Motor
    }
}
