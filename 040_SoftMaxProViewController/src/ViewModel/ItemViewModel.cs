/*
 * Holds a display name and a selection flag for a list item, escaping the name for WPF labels and
 * raising a change notification on every set.
 */
using System;
using System.Linq;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ItemViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        private string mItemName;
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                // Underscores are doubled, so "plate_1" is stored and returned as "plate__1"; the
                // name must not be null, since Contains is called on it.
                if (value.Contains("_"))
                {
                    value = value.Replace("_", "__");
                }
                mItemName = value;
                OnPropertyChanged("ItemName");
            }
        }

        private bool mIsSelected;
        public bool IsSelected
        {
            get { return mIsSelected; }
            set 
            {
                mIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public ItemViewModel(string itemName, bool isSelected)
        {
            // Both values go through the setters, so the name is already escaped at construction.
            ItemName = itemName;
            IsSelected = isSelected;
        }
    }
}
