/*
 * Declares the full contract of a document section in the view layer, on top of ISectionPublic. It
 * covers the owning document, the container parent and UI, measured and approximate size, print,
 * lock and selection flags, and tree-node position. It also covers commands such as rename, print,
 * copy and paste. Size measurement is announced through KnownSizeUpdated. Parent and SectionBaseUi
 * are settable, so an owner can wire a section into its container and view after creation.
 */
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace SoftMaxPro.ViewController
{
    public interface ISection : ISectionPublic
    {
        IDocument ParentDocument { get; }

        INamedObject NamedModelObject { get; }

        /// <summary>
        /// KnownHeight and KnownWidth are settable beside the read-only approximate sizes, so the
        /// view can record a measured size once it is known.
        /// </summary>
        double KnownHeight { get; set; }

        double KnownWidth { get; set; }

        double ApproximateHeight { get; }

        double ApproximateWidth { get; }

        bool IsDirtyCalculateData { get; }

        ISectionBaseUi SectionBaseUi { get; set; }

        ISectionContainer Parent { get; set; }

        bool IsSelectedSectionNameToBePrinted { get; }

        bool IsSelectedSectionToBePrinted { get; set; }

        bool IsSelectedSectionLocked { get; set; }

        bool IsSectionLoadedInMainView { get; set; }

        /// <summary>
        /// This is how clients will know when a section has its size determined.
        /// </summary>
        event EventHandler KnownSizeUpdated;

        void CheckIfExternalSettingsAreDirty();

        void ResetExternalSettingsAreDirty();

        void CommitRename(string newName);

        void DeleteReaderSectionData();

        bool IsSaveBeforeDataOperation();

        bool IsNameValidForSpecialCondition(string name, out string errorMessage);

        void CommitRenamePreservingWhiteSpace(string newName);

        bool IsSectionAlreadyExist(ISection section, string name);

        void CheckCalculationChanged();

        void UpdateView();

        NamedFormula GetFormulaResult(string formulaName);

        void ClearSelection();

        /// <summary>
        /// Declared with new, so it hides any inherited Dispose with the same signature; calls
        /// through an ISection reference bind here.
        /// </summary>
        new void Dispose();

        void SelectSection();

        void SelectSection(ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount);

        void Print();

        void PrintPreview();

        /// <summary>
        /// Returns bool here, while ISectionBaseUi.Rename returns void, so only this layer reports
        /// an outcome to the caller.
        /// </summary>
        bool Rename();

        void Settings();

        void TemplateEditor();

        void AcquiredDataDisplay();

        void NewFormula();

        void GraphSettings();

        void GraphAppearance();

        void AddAuditMessageForLockUnlockSection(bool locked);

        IEnumerable<IExternalCommand> ExternalOperations();

        bool IsCopyEnabled();

        bool IsPasteEnabled();

        void Copy();

        bool Paste();

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        string UniqueID { get; set; }

        ObservableCollection<NodeModel> Leaves { get; }

        NodeModel ParentNode { get; }

        NodeModel ThisNode { get; }

        bool IsPartOfMultipleSelection { get; set; }

        bool IsDisposed { get; }
    }
}
