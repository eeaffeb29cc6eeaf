// Stands in for the COM objects behind the Office interop assemblies (the stand-ins' own class, not
// one of "office"): the base of the Excel and PowerPoint objects that the callers release with
// Marshal.ReleaseComObject, which takes COM objects only.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// A COM class, so an object derived from it is a COM object, as the interop's own objects are.
    /// No class is registered under its id: each derived class registers, in its static constructor,
    /// an ExtensibleClassFactory callback that gives an empty object of this process as the COM
    /// side; the derived class holds everything else.
    /// </summary>
    [ComImport, Guid("eef14942-80dc-4311-8f59-47289ea77061")]
    public class ComObject
    {
    }
}
