namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Fixed numbers the reader settings editors calculate with.
    /// </summary>
    public static class Constants
    {
        public const int NumberOfmsInaSecond = 1000;
    }
}
