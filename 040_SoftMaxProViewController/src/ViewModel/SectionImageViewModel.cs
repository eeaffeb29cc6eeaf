/*
 * Builds a tree of document sections, grouped by experiment, for choosing what to print.
 * Construction creates an empty PopulateTreeViewModel and fills it from the document's
 * experiments, and Dispose later drops the document reference.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class SectionImageViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        private IDocument mDocument;
        private PopulateTreeViewModel mDocumentTreeView;

        public SectionImageViewModel(IDocument document)
        {
            mDocument = document;
            mDocumentTreeView = new PopulateTreeViewModel();
            PopulateTreeViewForPrinting();
        }

        /// <summary>
        /// Drops only the document reference; the tree stays populated.
        /// </summary>
        public void Dispose()
        {
            mDocument = null;
        }

        /// <summary>
        /// Appends to DocumentContent without clearing it, so a second call adds the nodes again;
        /// it reads the document, so it needs a document that has not been released by Dispose.
        /// </summary>
        public void PopulateTreeViewForPrinting()
        {
            Collection<BaseSection> imageSectionCollection = new Collection<BaseSection>();
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                // Underscores are doubled in node names, so "Plate_1" becomes "Plate__1".
                TreeViewSection experimentTreeViewSection = new TreeViewSection(experimentSection)
                {
                    Name = experimentSection.Name.Replace("_", "__")
                };
                // An experiment node is added only when its runtime type is exactly
                // ExperimentSection (not a subclass) and it has at least one section. Its children
                // are all sections whose type is not exactly NoteSection, and each child is linked
                // back through Parent.
                if (experimentSection.GetType() == typeof(ExperimentSection) && experimentSection.SectionList.Count > 0)
                {
                    DocumentTreeView.DocumentContent.Add(experimentTreeViewSection);
                    foreach (BaseSection secList in experimentSection.SectionList)
                    {
                        if (secList.GetType() != typeof(NoteSection))
                        {
                            TreeViewSection s = new TreeViewSection(secList);
                            s.Name = secList.Name.Replace("_", "__");
                            experimentTreeViewSection.Children.Add(s);
                            s.Parent = experimentTreeViewSection;
                            imageSectionCollection.Add(secList);
                        }
                    }
                }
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

        public ISection SelectedSection
        {
            get;
            set;
        }
    }
}
