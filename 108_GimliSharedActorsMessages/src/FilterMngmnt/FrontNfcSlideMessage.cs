/*
 * Message that wraps one SliderTagData value under the name Slide.
 */
using System;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.Shared.Actors.Messages.FilterMngmnt
{
    [Serializable]
    public class FrontNfcSlideMessage
    {
        public SliderTagData Slide { get; set; }
    }
}
