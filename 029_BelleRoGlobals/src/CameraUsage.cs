/*
 * Camera usage tags exposed as get-only properties rather than constants, so they cannot serve as
 * switch case labels or attribute arguments.
 */
namespace BelleRo.Globals
{
    public static class CameraUsage
    {
        public static string Streaming
        {
            get { return "CameraUsage.Stream"; }
        }

        public static string Common
        {
            get { return "CameraUsage.Common"; }
        }

        public static string Live
        {
            get { return "CameraUsage.Live"; }
        }

        public static string ImageXpressUltra
        {
            get { return "CameraUsage.ImageXpress.Ultra"; }
        }
    }
}
