using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Nordanix.Controls.Properties;

namespace Nordanix.Controls
{
    /// <summary>
    /// Summary description for UserTextBox.
    /// to use this textbox, add a reference to the Nordanix.Controls Dll in the toolbox
    /// </summary>
    public enum TextBoxType
    {
        /// <summary>
        /// Integer only
        /// </summary>
        Integer,
        /// <summary>
        /// Float Numbers
        /// </summary>
        Float,
        /// <summary>
        /// Path names : Drive : \ space - . _ @ and Numbers and Leaters
        /// </summary>
        Path,
        /// <summary>
        /// FileName: Space - . _ @ and Numbers and Leaters
        /// </summary>
        FileName,
        /// <summary>
        /// File path name : Drive : \ space - . _ @ and Numbers and Leaters
        /// </summary>
        FilePathName,
        /// <summary>
        /// Letters only
        /// </summary>
        Letters,
        /// <summary>
        /// Letters and Numbers only
        /// </summary>
        LettersNumbers
    }

    public class UserTextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private bool _isAllowed;
        private bool _allowspace;
        private bool _showerror;
        private TextBoxType tbType = TextBoxType.Path;
        /// <summary>
        /// Replaced whenever BoxType is set; only Float reads it.
        /// </summary>
        private char[] _dez = new char[] {',', '.'};

        public UserTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set Type of Textbox
        /// Default is Path
        /// Path: 		"a-Z0-9 . \ :  _ @ and space"
        /// FileName: 	"a-Z0-9 . _ @ and space"
        /// FilePathName 	"a-Z0-9 . \ : _ @  and space"
        /// Integer: 	"0-9"
        /// Float: 		"0-9 , ."
        /// Letters: 	"a-Z"
        /// LettersNumbers: "a-Z0-9"
        /// </summary>
        public TextBoxType BoxType
        {
            get
            {
                return this.tbType;
            }
            set
            {
                this.tbType = value;
                if (value == TextBoxType.Float)
                {
                    // Only the first character of the current culture's separator counts, read
                    // when BoxType is set. Under German formatting "," is accepted and "."
                    // rejected.
                    this._dez = new char[] { Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0] };
                }
                else
                {
                    this._dez = new char[] { ',', '.' };
                }
            }
        }

        /// <summary>
        /// If set to false it will not be allowed to enter a leadingspace
        /// but it will still be possible to enter a space in the middle of a string
        /// </summary>
        public bool AllowSpace
        {
            get
            {
                return this._allowspace;
            }
            // True accepts a space for every type. False leaves the space to the type rules, where
            // FileName, FilePathName and Path still accept it anywhere.
            set
            {
                this._allowspace = value;
            }
        }

        /// <summary>
        /// Determines if a messagebox is shown when a wrong char was entered
        /// </summary>
        public bool ShowErrorBox
        {
            get
            {
                return this._showerror;
            }
            set
            {
                this._showerror = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region KeyPress
        /// <summary>
        /// Checks each typed character against BoxType; text assigned in code is never checked.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            this._isAllowed = true;

            // Accepted general keys return here without calling base.OnKeyPress, so KeyPress
            // subscribers do not see them.
            if (this.GeneralKey(e)) return;

            switch (this.tbType)
            {
                case TextBoxType.LettersNumbers:
                    // Each rule receives Text as it was before this key.
                    this._isAllowed = this.LettersNumbers(e, this.Text);
                    break;
                case TextBoxType.Letters:
                    this._isAllowed = this.Letters(e, this.Text);
                    break;
                case TextBoxType.Integer:
                    this._isAllowed = this.Integer(e, this.Text);
                    break;
                case TextBoxType.Float:
                    this._isAllowed = this.Float(e, this.Text);
                    break;
                case TextBoxType.FileName:
                    this._isAllowed = this.FileName(e, this.Text);
                    break;
                case TextBoxType.FilePathName:
                    this._isAllowed = this.FilePathName(e, this.Text);
                    break;
                case TextBoxType.Path:
                    this._isAllowed = this.Path(e, this.Text);
                    break;
                default:
                    this._isAllowed = true;
                    break;
            }

            if (!this._isAllowed)
            {
                // Handled stops the character from being inserted, and base.OnKeyPress is skipped,
                // so subscribers never see rejected keys. With ShowErrorBox, every rejected key
                // opens a modal box.
                e.Handled = true;

                if (this._showerror)
                {
                    MessageBox.Show(Resources.WrongCharacterEntered, Resources.Error);
                }

                return;
            }

            base.OnKeyPress(e);
        }

        private bool GeneralKey(KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)8) return true; // allowed key  BackSpace
            if (e.KeyChar == (char)9) return true; // allowed key  Tab
            if (char.IsControl(e.KeyChar)) return true; // control keys such as Ctrl+C, Ctrl+V, Ctrl+X, Ctrl+A and Enter
            if (e.KeyChar == (char)32 && this._allowspace) return true; // Space
            return false;
        }

        private bool Integer(KeyPressEventArgs e, string text)
        {
            // The minus is accepted only while the whole box is empty, regardless of caret
            // position. LettersNumbers and Float inherit this rule.
            if (e.KeyChar == (char)45 && text == string.Empty) return true; // Minus-Sign at the beginning
            if (e.KeyChar >= (char)48 && e.KeyChar <= (char)57) return true; // number 0-9
            return false;
        }
        private bool LettersNumbers(KeyPressEventArgs e, string text)
        {
            if (this.Letters(e, text)) return true; // Letters
            if (this.Integer(e, text)) return true; // number 0-9
            return false;
        }
        private bool CheckFloatNumber(string text)
        {
            // True when the text holds none of the accepted separators yet.
            if (text.IndexOfAny(this._dez) < 0) return true;
            return false;
        }
        private bool Float(KeyPressEventArgs e, string text)
        {
            if (this.Integer(e, text)) return true; // number 0-9
            // One separator per text: a second one is rejected wherever the caret is.
            if (e.KeyChar.ToString().IndexOfAny(this._dez) != -1 && this.CheckFloatNumber(text)) return true; // decimal separator allowed once

            return false;
        }

        private bool Letters(KeyPressEventArgs e, string text)
        {
            // ASCII only; accented letters such as umlauts are rejected.
            if (e.KeyChar >= (char)65 && e.KeyChar <= (char)90) return true; // letters capital
            if (e.KeyChar >= (char)97 && e.KeyChar <= (char)122) return true; // letters small
            return false;
        }
        private bool FileName(KeyPressEventArgs e, string text)
        {
            if (this.LettersNumbers(e, text)) return true; // Letters and Numbers
            if (e.KeyChar == (char)32) return true; // Space allowed
            if (e.KeyChar >= (char)43 && e.KeyChar <= (char)46) return true; // + , - . allowed
            if (e.KeyChar >= (char)40 && e.KeyChar <= (char)41) return true; // ( ) allowed
            if (e.KeyChar == (char)95) return true; // _ allowed
            if (e.KeyChar == (char)64) return true; // @ allowed
            return false;
        }
        private bool FilePathName(KeyPressEventArgs e, string text)
        {
            if (this.FileName(e, text)) return true; // FileName Chars
            // Backslashes are accepted any number of times.
            if (e.KeyChar == (char.Parse(@"\"))) return true;
            if (this.CheckPathName(e, text)) return true;
            return false;
        }

        private bool Path(KeyPressEventArgs e, string text)
        {
            // Accepts exactly the FilePathName set.
            if (this.FilePathName(e, text)) return true; // FilePathName Chars
            return false;
        }

        /// <summary>
        /// A colon is accepted once anywhere in the text, not only after a drive letter.
        /// </summary>
        private bool CheckPathName(KeyPressEventArgs e, string text)
        {
            // check for Colon after drivename
            if (e.KeyChar == (char)58 && text.IndexOf(e.KeyChar) < 0) return true; // : allowed only once
            return false;
        }
        #endregion
    }
}
