/*
 * Builds a two-level tree of printable sections from a document's experiments and lets the print
 * dialog select or clear them and ask about their state. The constructor creates the tree model
 * and fills it; ChangeStateOfSections, CheckIfSectionsSelectedForPrint and IsSelectedAllEnable
 * then walk the top-level nodes and their children. A top-level node counts only when its name
 * matches the GxP statements or audit trail resources or a print section's display name from the
 * document's services.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.Services.PrintSection;
using System.Collections.ObjectModel;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class AdvancePrintViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        private IDocument mDocument;
        private PopulateTreeViewModel mDocumentTreeView;

        public AdvancePrintViewModel(IDocument document)
        {
            mDocument = document;
            // Must exist before the tree is filled, since PopulateTreeViewForPrinting adds to its
            // DocumentContent.
            mDocumentTreeView = new PopulateTreeViewModel();
            PopulateTreeViewForPrinting();
        }

        /// <summary>
        /// Only drops the document reference; the tree is kept, and PrintingDocument returns null
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            mDocument = null;
        }
      
        public void PopulateTreeViewForPrinting()
        {
            Collection<BaseSection> sections = new Collection<BaseSection>();
            foreach (ExperimentSection exptSection in mDocument.ExperimentList)
            {
                TreeViewSection exptTreeSection = new TreeViewSection(exptSection);
                // Doubling underscores keeps a WPF label from reading them as access-key markers,
                // so "a_b" is shown as typed.
                exptTreeSection.Name = exptSection.Name.Replace("_", "__");
                // Only experiments whose runtime type is exactly ExperimentSection, not a
                // subclass, and that hold at least one section are added; entries are appended and
                // nothing already in DocumentContent is removed.
                if (exptSection.GetType() == typeof(ExperimentSection) && exptSection.SectionList.Count > 0)
                {
                    DocumentTreeView.DocumentContent.Add(exptTreeSection);
                    foreach (BaseSection dataSection in exptSection.SectionList)
                    {
                        TreeViewSection plateTreeSection = new TreeViewSection(dataSection);
                        plateTreeSection.Name = dataSection.Name.Replace("_", "__");
                        exptTreeSection.Children.Add(plateTreeSection);
                        plateTreeSection.Parent = exptTreeSection;
                        // Each child copies its enabled and selected state from its data section
                        // and keeps a link back to its parent node.
                        plateTreeSection.IsSectionEnabled = dataSection.IsEnabled;
                        plateTreeSection.IsSectionSelected = dataSection.IsSelectedSectionToBePrinted;
                        sections.Add(dataSection);
                    }
                }

            }
        }

        public IDocument PrintingDocument
        {
            get
            {
                return mDocument;
            }
        }

        public PopulateTreeViewModel DocumentTreeView
        {
            get
            {
                return mDocumentTreeView;
            }
            set
            {
                mDocumentTreeView = value;
            }
        }

        /// <summary>
        /// Sets every eligible node to state. A top-level node changes only when IsEnabled is true
        /// and its name matches a special resource or a print section display name; each child
        /// changes when its own IsSectionEnabled is true, whatever happened to the parent. A null
        /// tree or content does nothing, and a null document skips the print-section lookup.
        /// </summary>
        public void ChangeStateOfSections(bool state)
        {
            if (DocumentTreeView != null && DocumentTreeView.DocumentContent != null)
            {
                foreach (TreeViewSection treeSection in DocumentTreeView.DocumentContent)
                {
                    if (treeSection.IsEnabled)
                    {
                        if (treeSection.Name.Equals(Resources.GxPStatements))
                        {
                            treeSection.IsSectionSelected = state;
                        }
                        else if (treeSection.Name.Equals(Resources.GxPAuditTrail))
                        {
                            treeSection.IsSectionSelected = state;
                        }
                        else
                        {
                            // Fetched again for each top-level node; the loop stops at the first
                            // display name that matches.
                            IEnumerable<IPrintSection> printSections = mDocument?.DocumentController.ApplicationServiceProvider.PrintSection.GetPrintSections();
                            if (printSections != null)
                            {
                                foreach (IPrintSection printSectionAv in printSections)
                                {
                                    if (treeSection.Name.Equals(printSectionAv.DisplayName))
                                    {
                                        treeSection.IsSectionSelected = state;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    foreach (TreeViewSection innerTreeSection in treeSection.Children)
                    {
                        if (innerTreeSection.IsSectionEnabled)
                        {
                            innerTreeSection.IsSectionSelected = state;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at top-level nodes and returns true at the first selected one; an empty tree
        /// gives false.
        /// </summary>
        public bool CheckIfSectionsSelectedForPrint()
        {
            foreach (TreeViewSection treeSection in DocumentTreeView.DocumentContent)
            {
                if (treeSection.IsSectionSelected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when some node is still unselected: a top-level node whose name matches the same
        /// rules ChangeStateOfSections uses, or any child whether enabled or not. False when all of
        /// them are selected or the tree is empty.
        /// </summary>
        public bool IsSelectedAllEnable
        {
            get
            {
                foreach (TreeViewSection mainTreeSection in DocumentTreeView.DocumentContent)
                {
                    if (!mainTreeSection.IsSectionSelected)
                    {
                        if (mainTreeSection.Name.Equals(Resources.GxPStatements))
                        {
                            return true;
                        }
                        else if (mainTreeSection.Name.Equals(Resources.GxPAuditTrail))
                        {
                            return true;
                        }
                        else
                        {
                            IEnumerable<IPrintSection> printSections = mDocument?.DocumentController.ApplicationServiceProvider.PrintSection.GetPrintSections();
                            if (printSections != null)
                            {
                                foreach (IPrintSection printSectionAv in printSections)
                                {
                                    if (mainTreeSection.Name.Equals(printSectionAv.DisplayName))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    foreach (TreeViewSection innerTreeSection in mainTreeSection.Children)
                    {
                        if (!innerTreeSection.IsSectionSelected)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
