/*
 * Holds the view models of the movable controls placed in a container, tracks which of them are
 * selected, and converts the whole set to and from UTF-8 XML bytes. Rich text children are wired
 * to the container's TextChanged callback when they are created or deserialized, and unwired in
 * Dispose. Deletion goes through the private Remove, which calls the child's OnDelete, drops it
 * from the collection and raises MovableControlRemovedEvent. Reading SerializableContent rebuilds
 * the XML from the current children, and assigning it replaces them all. Several permission checks
 * query the loaded GxP plugin each time they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.MovableControls.ViewModel
{
    // Inside GALRARIX, the bare name PluginManager would mean the namespace, not the class.
    using PluginManager = GALRARIX.PluginManager.PluginManager;

    public class MovableObjectContainerViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// These flags are only stored here. The constructor's defaults let width shrink but not
        /// grow, and let height both shrink and grow.
        /// </summary>
        public bool IsAllowToReduceHeightBasedOnContent { get; set; }

        public bool IsAllowToReduceWidthBasedOnContent { get; set; }

        public bool IsAllowToIncreaseWidthBasedOnContent { get; set; }

        public bool IsAllowToIncreaseHeightBasedOnContent { get; set; }

        public bool IsAddImageOptionAvailable { get; set; }

        public bool IsDeleteKeyEnabledForDeleteAction { get; set; }

        /// <summary>
        /// Exposed read-only through MovableControls; derived classes work on the same instance.
        /// </summary>
        protected ObservableCollection<MovableControlViewModel> mMovableControls =
            new ObservableCollection<MovableControlViewModel>();

        /// <summary>
        /// Starts with an empty delegate so it can be raised without subscribers; Remove raises it
        /// once for each child it actually removes.
        /// </summary>
        public event EventHandler<MovableControlRemovedEventArgs> MovableControlRemovedEvent = delegate { };

        /// <summary>
        /// Holds the last generated or accepted bytes. The getter overwrites it on every read, and
        /// the setter compares against it to skip reassignment of the same array.
        /// </summary>
        private byte[] mSerializableContent;

        /// <summary>
        /// Each rich text child combines the value this field has at that child's creation, so a
        /// later assignment does not reach children that already exist.
        /// </summary>
        public Action<string, string> TextChanged;

        public MovableObjectContainerViewModel()
        {
            IsAddImageOptionAvailable = true;
            IsAllowToReduceHeightBasedOnContent = true;
            IsAllowToReduceWidthBasedOnContent = true;
            IsAllowToIncreaseWidthBasedOnContent = false;
            IsAllowToIncreaseHeightBasedOnContent = true;
            IsDeleteKeyEnabledForDeleteAction = true;
        }

        public ObservableCollection<MovableControlViewModel> MovableControls
        {
            get { return mMovableControls; }
        }

        public bool IsSingleItemSelected
        {
            // Returns false for zero selected items and for two or more.
            get { return mMovableControls.Count(item => item.IsSelected) == 1; }
        }

        public MovableControlViewModel SingleSelectedItem
        {
            // First throws InvalidOperationException when nothing is selected, so check
            // IsSingleItemSelected first.
            get { return mMovableControls.First(item => item.IsSelected); }
        }

        public bool IsAnyNoteSectionItemSelected
        {
            get
            {
                // True only when at least one item is selected and no selected item has resizing
                // disabled.
                return mMovableControls.Count(item => item.IsSelected) > 0 && IsControlsSelectedWithRichTextBox();
            }
        }

        public IEnumerable<MovableControlViewModel> SelectedControls
        {
            get { return mMovableControls.Where(item => item.IsSelected); }
        }

        /// <summary>
        /// Counting stops at the first selected control that is not a rich text view model. The
        /// result is true only when at least one control is selected and every selected control was
        /// counted. SelectedControls is re-enumerated on each use.
        /// </summary>
        public bool IsOnlyTextContolsSelected()
        {
            var matchingSections = 0;
            foreach (var selectedControl in SelectedControls)
            {
                if (!(selectedControl is MovableRichTextControlViewModel))
                {
                    break;
                }
                matchingSections++;
            }
            return SelectedControls.Count() > 0 && matchingSections == SelectedControls.Count();
        }

        public bool IsControlsSelectedWithRichTextBox()
        {
            // Also true when nothing is selected, because Any over an empty sequence is false.
            return !SelectedControls.Any(item => item.IsResizeEnabled == false);
        }

        public virtual bool IsNotesEditTextPossible
        {
            get
            {
                // The plugin is looked up on every read, so the result tracks the current user's
                // edit-notes permission.
                var loadedPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                return loadedPlugin.HasUserPermission(SMPAdminPermissions.EditNotesPermission);
            }
        }

        public MovableImageControlViewModel AddMovableImageControl(string imagePath)
        {
            var viewModel = new MovableImageControlViewModel(imagePath);
            mMovableControls.Add(viewModel);
            return viewModel;
        }

        public MovableRichTextControlViewModel AddMovableRichTextControl()
        {
            var movableRichTextControlViewModel = new MovableRichTextControlViewModel(
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin));
            // Combines the container's current TextChanged delegate into the child's, so text
            // edits in the child reach the container's callback.
            movableRichTextControlViewModel.TextChanged += TextChanged;

            // A new text box's resizing follows the edit-notes permission at the moment it is
            // created.
            movableRichTextControlViewModel.IsResizeEnabled = IsNotesEditTextPossible;
            mMovableControls.Add(movableRichTextControlViewModel);
            return movableRichTextControlViewModel;
        }

        public void AddMovableControlViewModel(MovableControlViewModel movableControlViewModel)
        {
            mMovableControls.Add(movableControlViewModel);
        }

        /// <summary>
        /// Selected items are collected first and removed afterwards, because removing them while
        /// iterating MovableControls would invalidate the enumerator. The removed items are
        /// returned.
        /// </summary>
        public IEnumerable<MovableControlViewModel> DeleteSelectedSections()
        {
            var selectedMovableControls = new Collection<MovableControlViewModel>();
            foreach (var movableControlInfo in MovableControls)
            {
                if (movableControlInfo.IsSelected)
                {
                    selectedMovableControls.Add(movableControlInfo);
                }
            }
            Remove(selectedMovableControls);
            return selectedMovableControls;
        }

        /// <summary>
        /// Returns a separate collection, so later selection changes or removals do not alter it.
        /// </summary>
        public IEnumerable<MovableControlViewModel> GetSelectedSections()
        {
            var selectedMovableControls = new Collection<MovableControlViewModel>();
            foreach (var movableControlInfo in MovableControls)
            {
                if (movableControlInfo.IsSelected)
                {
                    selectedMovableControls.Add(movableControlInfo);
                }
            }
            return selectedMovableControls;
        }

        /// <summary>
        /// Each item goes through the private Remove, which skips items that are not in the
        /// collection.
        /// </summary>
        public virtual void Remove(IEnumerable<MovableControlViewModel> controlsToRemove)
        {
            foreach (var controlToRemove in controlsToRemove)
            {
                Remove(controlToRemove);
            }
        }

        public void RaiseContentPushedEvent()
        {
            // Raising a change for SerializableContent makes bindings call the getter, which
            // generates fresh bytes.
            base.OnPropertyChanged("SerializableContent");
        }

        public byte[] SerializableContent
        {
            get
            {
                // Captures each child's content type, position, size, content and custom-width
                // flag, in collection order.
                var controlsInfo = new Collection<ContentControlInfo>();
                foreach (var control in mMovableControls)
                {
                    var controlInfo = new ContentControlInfo(control.ContentType, control.Left, control.Top, control.Width,
                        control.Height, control.Content, control.IsCustomWidthApplied);
                    controlsInfo.Add(controlInfo);
                }
                if (controlsInfo.Count >= 0)
                {
                    var xmlString = MovableObjectContainerXmlGenerator.GenerateXmlString(controlsInfo);
                    // Encoding.GetBytes returns a new array, so each read yields a different
                    // instance.
                    mSerializableContent = System.Text.Encoding.UTF8.GetBytes(xmlString);
                }
                return mSerializableContent;
            }
            set
            {
                try
                {
                    // This is a reference comparison: null, or the exact array stored last (such
                    // as one just returned by the getter), is ignored. Any other array replaces
                    // every child.
                    if (mSerializableContent != value && value != null)
                    {
                        // The children are cleared before parsing, so bytes that turn out to be
                        // malformed XML leave the container empty.
                        mMovableControls.Clear();
                        var xmlString = System.Text.Encoding.UTF8.GetString(value);
                        if (!string.IsNullOrEmpty(xmlString))
                        {
                            var controlsInfo = MovableObjectContainerXmlGenerator.ParseXmlString(xmlString);
                            foreach (var controlInfo in controlsInfo)
                            {
                                var controlToAdd = GetChild(controlInfo);
                                if (controlToAdd != null)
                                {
                                    mMovableControls.Add(controlToAdd);
                                }
                            }
                        }
                        else
                        {
                            mSerializableContent = value;
                        }
                    }
                }
                catch (XmlException)
                {
                    // Malformed XML keeps the raw bytes and leaves the already-cleared collection
                    // empty.
                    mSerializableContent = value;
                }
            }
        }

        /// <summary>
        /// Resolves the stored name to a Type and picks a view model for it. The MovableRichTextBox
        /// and MovableImage view types map to their dedicated view models. Any other type is
        /// instantiated directly, so it must derive from MovableControlViewModel and have a
        /// parameterless constructor.
        /// </summary>
        public virtual MovableControlViewModel GetChild(ContentControlInfo contentControlInfo)
        {
            MovableControlViewModel child;
            var typeString = contentControlInfo.Name;
            Type type;
            try
            {
                // With throwOnError set, an unresolvable name raises TypeLoadException, which
                // callers receive as NotSupportedException.
                type = Type.GetType(typeString, true);
            }
            catch (TypeLoadException)
            {
                throw new NotSupportedException();
            }
            if (Type.GetType(contentControlInfo.Name) == typeof(MovableRichTextBox))
            {
                child = new MovableRichTextControlViewModel(
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin));
                var itemAsText = (MovableRichTextControlViewModel)child;
                // Deserialized text children are wired to the container's TextChanged in the same
                // way as those added through AddMovableRichTextControl.
                itemAsText.TextChanged += TextChanged;
            }
            else if (Type.GetType(contentControlInfo.Name) == typeof(MovableImage))
            {
                child = new MovableImageControlViewModel();
            }
            else
            {
                child = (MovableControlViewModel)Activator.CreateInstance(type);
                // For these types, resizing follows the edit-notes permission.
                child.IsResizeEnabled = IsNotesEditTextPossible;
            }
            if (child != null)
                child.SetContentInfo(contentControlInfo);
            return child;
        }

        private void Remove(MovableControlViewModel movableControlViewModel)
        {

            // Items that are absent or already removed are ignored, so removing the same item
            // twice raises the event only once.
            if (mMovableControls.Contains(movableControlViewModel))
            {
                // OnDelete runs while the child is still in the collection, before it is removed
                // and before the event is raised.
                movableControlViewModel.OnDelete();
                mMovableControls.Remove(movableControlViewModel);
                if (MovableControlRemovedEvent != null)
                {
                    MovableControlRemovedEvent(this, new MovableControlRemovedEventArgs(movableControlViewModel));
                }
            }
        }

        private bool mIsDisposed;

        public bool IsDisposed
        {
            get { return mIsDisposed; }
        }

        /// <summary>
        /// Each rich text child is unhooked from TextChanged before it is disposed, and calls after
        /// the first do nothing. The children remain in the collection afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            if (!mIsDisposed)
            {
                foreach (var childControl in mMovableControls)
                {
                    var richTextViewModel = childControl as MovableRichTextControlViewModel;
                    if (richTextViewModel != null)
                    {
                        richTextViewModel.TextChanged -= TextChanged;
                    }
                    childControl.Dispose();
                }
            }
            mIsDisposed = true;
        }
    }
}
