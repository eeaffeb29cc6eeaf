/*
 * View model for a movable rich text note. It checks the edit-notes permission through a GxP
 * access object and can replace its content with plain text. Text is read through a temporary
 * MovableRichTextBox built over this view model. It is written by serializing a temporary
 * RichTextBox into Base64 content, after which the TextChanged callback receives the trimmed old
 * and new text.
 */
using System;
using System.Windows.Controls;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.MovableControls.ViewModel
{
    // Inside GALRARIX, the bare name PluginManager would mean the namespace, not the class.
    using PluginManager = GALRARIX.PluginManager.PluginManager;

    public class MovableRichTextControlViewModel : MovableControlViewModel
    {
        private readonly ISoftMaxProGxP _gxpAccess;
        public Action<string, string> TextChanged; // oldText, newText

        [CLSCompliant(false)]
        public MovableRichTextControlViewModel(ISoftMaxProGxP gxpAccess)
        {
            if (gxpAccess == null)
            {
                throw new ArgumentNullException("gxpAccess");
            }
            _gxpAccess = gxpAccess;
        }

        /// <summary>
        /// Looks up the loaded GxP plugin; a null result is rejected by the other constructor with
        /// ArgumentNullException.
        /// </summary>
        public MovableRichTextControlViewModel()
            : this(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin))
        {
        }
    

        public bool IsNoteEditTextPossible
        {
            get
            {
                return _gxpAccess.HasUserPermission(SMPAdminPermissions.EditNotesPermission);
            }
        }

        public static string TypeString
        {
            get { return typeof(MovableRichTextControlViewModel).ToString(); }
        }

        public void ChangeText(string text)
        {
            Width = 100000;
            var oldText = GetText().Trim();
            text = text.Trim();
            if (oldText != null && text != null)
            {

                var editorForConversion = new RichTextBox();
                // Setting Selection.Text on a fresh RichTextBox puts the text into its document as
                // plain content.
                editorForConversion.Selection.Text = text;
                // Content stores the editor's serialized bytes as Base64 text.
                this.Content = System.Convert.ToBase64String(RichTextBoxByteConverter.ToByteArray(editorForConversion));
                if (TextChanged != null)
                { TextChanged(oldText, text); }
            }
        }

        public string GetText()
        {
            // A view is constructed and disposed on every call, only to extract the plain text.
            var converter = new MovableRichTextBox(this);
            var text = converter.GetText().Trim();
            converter.Dispose();
            return text.Trim();
        }
    }
}
