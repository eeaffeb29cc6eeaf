/*
 * Static fields holding one copied plate template, its group types and its plate size, shared by
 * every caller in the process.
 */
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateMapModel;

namespace SoftMaxPro.ViewController
{
    public static class TemplateClipboard
    {
        private static TemplatePlate mTemplateToBeCopied;
        private static GroupTypes mGroups;
        private static PlateSize mPlateSize;
        public static TemplatePlate TemplateToBeCopied
        {
            get { return mTemplateToBeCopied; }
            set { mTemplateToBeCopied = value; }
        }
        public static GroupTypes Groups
        {
            get { return mGroups; }
            set { mGroups = value; }
        }
        public static PlateSize PlateSize
        {
            get { return mPlateSize; }
            set { mPlateSize = value; }
        }
        /// <summary>
        /// Clears only the template and the groups; PlateSize keeps its last value.
        /// </summary>
        public static void ClearClipboard()
        {
            TemplateToBeCopied = null;
            Groups = null;
        }
    }

}
