/*
 * Exposes the build number as a constant; instances cannot be created.
 */
namespace SoftMaxProApp
{
    class ApplicationInformation
    {
	   public const string BuildNumber ="257478";
        private ApplicationInformation()
        {
        }
    }
}
