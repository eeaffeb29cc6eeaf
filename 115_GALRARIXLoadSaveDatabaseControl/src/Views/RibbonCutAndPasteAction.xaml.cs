/*
 * Switches between document and folder ribbon groups for cut and for paste. While a document
 * group's button is enabled, that document group is shown and its folder group is hidden; when the
 * button is disabled, the folder group is shown instead. The handlers are attached in the
 * constructor and detached in the finalizer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
// using GALRARIX.SoftMaxPro.CommonWpfLibrary.Commands; (nothing of it is used, and the toolkit has no such namespace)

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for RibbonCutAndPasteAction.xaml
    /// </summary>
    public partial class RibbonCutAndPasteAction : UserControl
    {
        public RibbonCutAndPasteAction()
        {
            InitializeComponent();
            cutDocumentRibbonGroup.CutDocument.IsEnabledChanged += CutDocument_IsEnabledChanged;
            pasteDocumentRibbonGroup.PasteDocument.IsEnabledChanged += PasteDocument_IsEnabledChanged;
        }

        ~RibbonCutAndPasteAction()
        {
            cutDocumentRibbonGroup.CutDocument.IsEnabledChanged -= CutDocument_IsEnabledChanged;
            pasteDocumentRibbonGroup.PasteDocument.IsEnabledChanged -= PasteDocument_IsEnabledChanged;
        }

        private void CutDocument_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetVisibility(cutDocumentRibbonGroup, cutFolderRibbonGroup, e.NewValue);
        }

        private void PasteDocument_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetVisibility(pasteDocumentRibbonGroup, pasteFolderRibbonGroup, e.NewValue);
        }

        private void SetVisibility(UserControl document, UserControl folder, object newValue)
        {
            // IsEnabled delivers a boxed bool, compared here by its lowercased text with "false".
            // So only false collapses the document group and shows the folder group.
            Visibility visibility = newValue.ToString().ToLowerInvariant() == false.ToString().ToLowerInvariant() ? Visibility.Collapsed : Visibility.Visible;
            document.Visibility = visibility;
            if (visibility == Visibility.Visible)
            {
                folder.Visibility = Visibility.Collapsed;
            }
            else
            {
                folder.Visibility = Visibility.Visible;
            }
        }
        
    }
}
