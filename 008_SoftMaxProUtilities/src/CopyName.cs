using System.Collections.ObjectModel;
using System.Globalization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// CopyName: returns a name that is a copy of the name and is not in the allItems collection.
    /// </summary>
    public sealed class CopyName
    {
        private CopyName()
        {
        }

        /// <summary>
        /// Gets the copy name
        /// </summary>
        /// <param name="item">string item in list</param>
        /// <param name="allItems">current collection</param>
        /// <returns>a copy of the item</returns>
        public static string GetCopyOfItemInList(string item, Collection<string> allItems)
        {
            string name = item;

            int copyCount = 0;
            // Names are compared with the collection's default ordinal equality, so a name
            // differing only in case counts as free. If the original name is not taken, it is
            // returned unchanged.
            while (allItems.Contains(name))
            {
                // The counter starts at 1, so the first copy uses the plain copy-of text and later
                // copies add the number; each attempt is built from the original item, not the
                // previous attempt.
                name = GetCopyOfItem(item, ++copyCount);
            }

            return name;
        }

        /// <summary>
        /// Gets the copy name
        /// </summary>
        /// <param name="item">string to be copied</param>
        /// <param name="allItems">current collection</param>
        /// <returns>a copy of the item</returns>
        public static string GetCopyOfCloneInList(string item, Collection<string> allItems)
        {
            string name = item;
            
            int copyCount = 0;
            while (allItems.Contains(name))
            {
                // Unlike item copies, clone names always carry the number, starting at 1.
                name = GetCopyOfClone(item, ++copyCount);
            }

            return name;
        }

        /// <summary>
        /// Gets the copy name
        /// </summary>
        /// <param name="item">the item for prefix</param>
        /// <param name="copyCount">copy number</param>
        /// <returns>after the prefix</returns>
        private static string GetCopyOfItem(string item, int copyCount)
        {
            string copiedItemName;
            if (copyCount == 1)
            {
                copiedItemName = string.Format(CultureInfo.CurrentCulture, Properties.Resources.CopyOf, item);
            }
            else
            {
                copiedItemName = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MultipleCopyOf, copyCount.ToString(CultureInfo.InvariantCulture), item);
            }

            return copiedItemName;
        }

        /// <summary>
        /// Gets the copy name
        /// </summary>
        /// <param name="item">the item for prefix</param>
        /// <param name="copyCount">copy number</param>
        /// <returns>after the prefix</returns>
        private static string GetCopyOfClone(string item, int copyCount)
        {
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.CloneOf, item, copyCount.ToString(CultureInfo.InvariantCulture));
        }
    }
}
