/*
 * Exposes a caller-supplied list of advanced settings items under a header taken from the
 * resources.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.SettingsUI;
using System;
using System.Collections.ObjectModel;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
	public class LmbAdvancedSettingsViewModel : NotifyPropertyChanged
	{
		private readonly ObservableCollection<LmbAdvancedSettingsItemUi> mList;

		public LmbAdvancedSettingsViewModel(ObservableCollection<LmbAdvancedSettingsItemUi> list)
		{
            // Stores the caller's collection itself, so items the caller adds or removes later
            // appear in ContentList through the collection's own change events.
            mList = list;
            
		}

        public ObservableCollection<LmbAdvancedSettingsItemUi> ContentList
        {
            get { return mList; }
        }

		public String DisplayName => Properties.Resources.MoreSettingsHeader;
	}
}
