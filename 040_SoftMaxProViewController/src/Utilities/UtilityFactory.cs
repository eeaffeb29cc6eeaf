/*
 * Gives a new FileUtilities instance on each GetFileUtilities call.
 */
namespace SoftMaxPro.ViewController.Utilities
{
    public static class UtilityFactory
    {
        public static IFileUtilities GetFileUtilities()
        {
            return new FileUtilities();
        }
    }
}
