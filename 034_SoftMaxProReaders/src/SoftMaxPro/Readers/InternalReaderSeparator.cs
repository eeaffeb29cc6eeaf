using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// A separator between reader commands on the ribbon.
    /// </summary>
    public class InternalReaderSeparator : InternalReaderCommandBase
    {
        public InternalReaderSeparator(string name)
        {
            Name = name;
        }

        public override bool IsSeparator
        {
            get { return true; }
        }
    }
}
