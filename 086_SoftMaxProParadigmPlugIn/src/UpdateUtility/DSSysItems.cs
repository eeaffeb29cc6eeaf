using System;
using GALRARIX.CommonComponents.Config;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    /// <summary>
    /// The "SystemUpdater\&lt;name&gt;.xml" package files under the plug-in's own name: the same typed
    /// data set as the multimode read layer's (GALRARIX.CommonComponents.Config.SystemUpdaterItems).
    /// </summary>
    [Serializable]
    public class DSSysItems : SystemUpdaterItems
    {
        public DSSysItems()
        {
            DataSetName = "DSSysItems";
        }
    }
}
