/*
 * Keeps a cartridge list in step with the view model's selection. Each time the item container
 * generator reports that containers are built, any cartridge marked selected in the view model
 * becomes the list's current item and its container is scrolled into view. Nothing happens until
 * the data context is a ParadigmSettingsPaneViewModel.
 */
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for CartridgeControl.xaml
    /// </summary>
    public partial class CartridgeControl : UserControl
    {
        public CartridgeControl()
        {
            InitializeComponent();
            mCartridgeItems.ItemContainerGenerator.StatusChanged += OnItemsChanged;
        }

        private void OnItemsChanged(object sender, EventArgs e)
        {

            ParadigmSettingsPaneViewModel paneVm = DataContext as ParadigmSettingsPaneViewModel;
            if (paneVm == null)
                return;
            ItemContainerGenerator igen = sender as ItemContainerGenerator;
            if (igen != null && igen.Status == GeneratorStatus.ContainersGenerated)
            {
                // Each selected cartridge is made current and scrolled to in turn, so with several
                // selected the last one ends up current.
                for (int curIndex = 0; curIndex < paneVm.Cartridges.Count; ++curIndex)
                {
                    if (paneVm.Cartridges[curIndex].IsSelected)
                    {
                        mCartridgeItems.Items.MoveCurrentToPosition(curIndex);
                        var element = igen.ContainerFromIndex(curIndex) as System.Windows.FrameworkElement;
                        if (element != null) element.BringIntoView();
                    }
                }
            }
        }
    }
}
