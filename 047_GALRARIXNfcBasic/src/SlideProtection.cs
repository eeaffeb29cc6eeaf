/*
 * Lists a slide's protection kinds; Na is zero, the default value.
 */
namespace GALRARIX.Nfc.Basic {

    public enum SlideProtection {
        Na = 0,
        Gxp = 1,
    }

}
