using System;

using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    /// <summary>
    /// Serializes filter measurement related information which is scanned from the cube attached to filter module.
    /// </summary>
    [Serializable]
    public class CurrentFilterSlides
    {
        /// <summary>
        /// Excitation-side slide. Em side is below; only Em gets the Fp pair filtering.
        /// </summary>
        public SliderTagData SlideEx { get; set; }
        public SliderTagData SlideEm { get; set; }
    }
}
