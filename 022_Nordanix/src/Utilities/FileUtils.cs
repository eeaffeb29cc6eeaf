/*
 * Exposes the Nordanix.IO.FileUtils members under Utilities; the private constructor prevents
 * creating instances.
 */
namespace Utilities
{
  public class FileUtils : Nordanix.IO.FileUtils
  {
    private FileUtils()
    {
    }
  }
}
