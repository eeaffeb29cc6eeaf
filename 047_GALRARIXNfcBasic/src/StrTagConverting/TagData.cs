namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    /// <summary>
    /// Base of every tag read: chip id, the raw string and whether it was decoded.
    /// </summary>
    public class TagData
    {
        public string Uid { get; set; }

        public string StrTag { get; set; }

        public bool IsValid { get; set; }
    }
}
