/*
 * Tag data holding the GUID parsed from a "5#" protocol string.
 */
using System;

namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    public class ProtocolTagData : TagData
    {
        public Guid GuidTag { get; set; }
    }
}
