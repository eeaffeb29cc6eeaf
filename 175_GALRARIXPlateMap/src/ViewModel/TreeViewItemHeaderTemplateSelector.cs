/*
 * Picks the header template for a group tree item. It returns NewTemplate when the item's
 * IsGroupType equals PropertyValue, and EditDeleteTemplate otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.PlateMap.ViewModel
{
    public class TreeViewItemHeaderTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate NewTemplate  { get; set; }
        public DataTemplate EditDeleteTemplate { get; set; }
        public bool PropertyValue { get; set; }

        #endregion

        #region Overridden DataTemplateSelector Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Item must be a GroupTreeItemViewModel; any other item leaves this null.
            GroupTreeItemViewModel treeItemViewModel = item as GroupTreeItemViewModel;

            // With PropertyValue true, group type nodes get NewTemplate and group nodes get
            // EditDeleteTemplate.
            if (treeItemViewModel.IsGroupType == PropertyValue)
            {
                return NewTemplate;
            }

            return EditDeleteTemplate;
        }

        #endregion
    }
}
