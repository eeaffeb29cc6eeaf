/*
 * Wraps a sequence of item view models so they can be selected or cleared together:
 * SetSelectionState writes the same IsSelected value to every item. The sequence is held by
 * reference as passed in and is enumerated again on each call.
 */
using SoftMaxPro.ViewController.OptionsModel;
using System.Collections.Generic;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ItemChoiceViewModel : NotifyPropertyChanged
    {
        private IEnumerable<ItemViewModel> mItems;
        public IEnumerable<ItemViewModel> Items
        {
            get { return mItems; }
        }

        public ItemChoiceViewModel(IEnumerable<ItemViewModel> itemCollection)
        {
                mItems = itemCollection;            
        }
        public void SetSelectionState (bool value)
        {
            foreach(ItemViewModel x in mItems)
                x.IsSelected = value;
        }
    }
}
