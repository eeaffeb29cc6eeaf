/*
 * Message that wraps one FilterTagData value under the name Cube.
 */
using System;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.Shared.Actors.Messages.FilterMngmnt
{
    [Serializable]
    public class FrontNfcFilterCubeMessage
    {
        public FilterTagData Cube { get; set; }
    }
}
