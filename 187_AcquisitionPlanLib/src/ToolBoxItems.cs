using System;
using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// An concrete object of <see cref="IToolBoxItems"/>. Here we set the items for every category.
    /// The usage for this to work is as follows.
    /// example:
    /// <code>
    /// ToolBoxItems tbx = new ToolBoxItems();
    /// tbx.AddCategory("example", "Custom Example", "The examples i made for my presentation");
    /// tbx.AddItem("example", new ExampleStep());
    /// 
    /// var items = tbx.GetItems("example");
    /// var categories = tbx.ToolBoxCategories;
    /// </code>
    /// When this is setup, the categories and the items of each category can be read back.
    /// </summary>
    public sealed class ToolBoxItems : IToolBoxItems
    {
        /// <summary>
        /// Creates a category.
        /// </summary>
        /// <param name="name">A native name, example read for the Read category.</param>
        /// <param name="displayableName">A custom UI displayable Name, like Read Category</param>
        /// <param name="description">the description of the category that when visible when hovering over it.</param>
        public void AddCategory(String name, String displayableName, String description)
        {
            // Names are unique keys; adding an existing name throws, so each category has exactly
            // one item list created alongside it.
            if (mCategories.ContainsKey(name)) throw new ArgumentException("AddCategory");
            mCategories.Add(name, new ItemCategory(name, displayableName, description));
            // The item list is created together with the category, so GetItems and AddItem can
            // index mItems directly once the name check passes.
            mItems.Add(name, new List<IAcquisitionPlanElement>());
        }

        /// <summary>
        /// Add a item, such as Read or Topless etc to its category. Like "read".
        /// </summary>
        /// <param name="categoryName">the category to add the element to.</param>
        /// <param name="item">the item to add.</param>
        public void AddItem(string categoryName, IAcquisitionPlanElement item)
        {
            // Items can only go into a category added earlier; an unknown name throws instead of
            // creating a new list.
            if (!mCategories.ContainsKey(categoryName)) throw new ArgumentException("AddItem");
            // Duplicates are not checked, so the same element added twice appears twice in the
            // toolbox.
            mItems[categoryName].Add(item);
        }

        public IEnumerable<IItemCategory> ToolBoxCategories
        {
            get
            {
                // Returns a copy of the categories, so callers cannot change the dictionary
                // through it; order follows the dictionary, not necessarily insertion.
                return mCategories.Values.ToList();
            }
        }

        /// <summary>
        /// Unknown category names throw ArgumentException rather than returning an empty sequence.
        /// </summary>
        public IEnumerable<IAcquisitionPlanElement> GetItems(string categoryName)
        {
            if (!mCategories.ContainsKey(categoryName)) throw new ArgumentException("GetItems");
            // Returns the live list, so a caller that casts it back can change the toolbox
            // contents.
            return mItems[categoryName];
        }

        /// <summary>
        /// Both dictionaries are keyed by the native category name and are always filled together
        /// in AddCategory.
        /// </summary>
        private readonly IDictionary<string, IItemCategory> mCategories = new Dictionary<string, IItemCategory>();
        private readonly IDictionary<string, IList<IAcquisitionPlanElement>> mItems = new Dictionary<string, IList<IAcquisitionPlanElement>>();

        /// <summary>
        /// Immutable after construction; only ToolBoxItems can create instances.
        /// </summary>
        internal class ItemCategory : IItemCategory
        {

            internal ItemCategory(string name, string displayableName, string description)
            {
                Name = name;
                DisplayName = displayableName;
                Description = description;
            }


            public string Name { get; private set; }

            public string DisplayName { get; private set; }

            public string Description { get; private set; }
        }
    }


}
