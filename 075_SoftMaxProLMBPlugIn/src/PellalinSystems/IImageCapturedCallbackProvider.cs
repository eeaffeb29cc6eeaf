/*
 * Hands out the object that receives image-captured callbacks.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImageCapturedCallbackProvider
    {
        IImageCapturedCallback GetInterfaceObject();
    }
}
