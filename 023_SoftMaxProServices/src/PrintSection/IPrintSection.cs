/*
 * A named printable section that can supply an image for printing along with the positions where
 * pages may break.
 */
namespace SoftMaxPro.Services.PrintSection
{
    public interface IPrintSection
    {
        string DisplayName { get; }

        bool CanGetBitmapForPrinting();
        object GetBitmapForPrinting(out double[] pageBreakCandidates);
    }
}
