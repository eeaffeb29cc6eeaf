/*
 * Measurement modes; None is last, so the default value is Abs.
 */
namespace Gimli.JsonObjects
{
    public enum Mode
    {
        Abs,
        Fl,
        Lum,
        Trf,
        Fp,
        None
    }
}
