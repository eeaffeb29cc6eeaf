// Stands in for the Office core interop assembly "office" (Microsoft.Office.Core, not served):
// only the tri-state flag that the PowerPoint export passes.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }
}
