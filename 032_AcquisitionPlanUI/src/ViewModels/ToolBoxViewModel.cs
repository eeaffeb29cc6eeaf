/*
 * Splits toolbox items into exactly three fixed groups, one for each of the first three categories
 * from IToolBoxItems. Each group holds its category's display name and the items that GetItems
 * returns for the category's name. Categories past the third are not shown, and missing ones
 * become empty groups whose visibility collapses.
 */
using System;
using System.Collections.Generic;
using AcquisitionPlanLib;
using System.Linq;
using AcquisitionPlanUI.Utilities;
using System.Windows;
namespace AcquisitionPlanUI.ViewModels
{
    internal sealed class ToolBoxViewModel
    {
        public ToolBoxViewModel(IToolBoxItems toolBoxItems)
        {
            InitializeGroups(toolBoxItems);
        }

        public ToolBoxItemsGroupViewModel FirstGroup
        {
            get
            {
                return mGroups[0];
            }
        }

        public ToolBoxItemsGroupViewModel SecondGroup
        {
            get
            {
                return mGroups[1];
            }
        }

        public ToolBoxItemsGroupViewModel ThirdGroup
        {
            get
            {
                return mGroups[2];
            }
        }

        private void InitializeGroups(IToolBoxItems toolBoxItems)
        {
            // Group i takes the category at position i when there are more than i categories, e.g.
            // two categories fill groups 0 and 1 and leave group 2 with an empty header and no
            // items.
            for (int i = 0; i < mGroups.Length; ++i)
            {
                if (toolBoxItems.ToolBoxCategories.Count() > i)
                {
                    IItemCategory category = toolBoxItems.ToolBoxCategories.ElementAt(i);
                    mGroups[i] = new ToolBoxItemsGroupViewModel(category.DisplayName, toolBoxItems.GetItems(category.Name));
                }
                else
                {
                    mGroups[i] = new ToolBoxItemsGroupViewModel(String.Empty, new List<IAcquisitionPlanElement>());
                }
            }
        }

        internal class ToolBoxItemsGroupViewModel
        {
            internal ToolBoxItemsGroupViewModel(string header, IEnumerable<IAcquisitionPlanElement> items)
            {
                GroupHeader = header;
                ToolBoxItems = items;
            }

            public string GroupHeader
            {
                get;
                private set;
            }

            public IEnumerable<IAcquisitionPlanElement> ToolBoxItems
            {
                get;
                private set;
            }

            public Visibility GroupVisibility
            {
                get
                {
                    // Collapsed whenever the group has no items, which includes the padding
                    // groups.
                    if (!ToolBoxItems.Any()) return Visibility.Collapsed;
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Fixed at three entries, so once the constructor has run, FirstGroup through ThirdGroup
        /// always find a group.
        /// </summary>
        private readonly ToolBoxItemsGroupViewModel[] mGroups = new ToolBoxItemsGroupViewModel[3];
    }
}
