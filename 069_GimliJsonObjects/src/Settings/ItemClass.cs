using System;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// One line of a settings summary: a label and its value text.
    /// </summary>
    [Serializable]
    public class ItemClass
    {
        public ItemClass()
        {
        }

        public ItemClass(string itemName, string itemValue)
        {
            ItemName = itemName;
            ItemValue = itemValue;
        }

        public string ItemName { get; set; }

        public string ItemValue { get; set; }
    }
}
