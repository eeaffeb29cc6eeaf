namespace SoftMaxPro.Services.Notification
{
    /// <summary>
    /// The file the user picked and the index of the filter chosen.
    /// </summary>
    public class FileSelection
    {
        public FileSelection(int filterIndex, string filePath)
        {
            FilterIndex = filterIndex;
            FilePath = filePath;
        }

        public int FilterIndex { get; private set; }

        public string FilePath { get; private set; }
    }
}
