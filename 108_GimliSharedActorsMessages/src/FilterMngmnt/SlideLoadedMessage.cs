/*
 * Message that pairs a SlideSel string with the SliderTagData of the loaded slide.
 */
using System;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.Shared.Actors.Messages.FilterMngmnt
{
    [Serializable]
    public class SlideLoadedMessage
    {
        public string SlideSel { get; set; }
        public SliderTagData Slide { get; set; }

    }
}
