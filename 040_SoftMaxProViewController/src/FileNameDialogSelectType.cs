namespace SoftMaxPro.ViewController
{
    /// <summary>What a file name dialog selects.</summary>
    public enum FileNameDialogSelectType
    {
        File,
        Group
    }
}
