/*
 * Holds the display state for one wizard navigation button (text, visibility, enabled flag, image,
 * alignment and destination) and copies it onto a ToolButton. The constructor fills every field
 * and derives BackCount from goBack. ApplyToButton then writes only those button properties whose
 * current value differs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;



namespace Nordanix.Controls
{
    #region WriterButtonManager Event Arguments




    /// <summary>
    ///  The event argument class for the CustomButtonsUpdate event.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {

        private bool _Enabled;
        private WizardLinkImage _LinkImage;
        private string _Text;
        private WizardPage _TargetPage;
        private ContentAlignment _ImageAlign;
        private int _BackCount;
        private bool _GoBack;
        private bool _Visible;


        #region Constructors

        /// <summary>
        /// Constructs a new UpdateEventArgs object.
        /// </summary>
        /// <param name="enabled">True if the button is enabled.</param>
        /// <param name="text">The premitive value indicating text value.</param>
        public UpdateEventArgs(bool enabled, WizardPage targetPage, bool goBack,
            WizardLinkImage linkImage, ContentAlignment imageAlign, string text, bool visible)
        {
            _Enabled = enabled;
            _TargetPage = targetPage;
            _GoBack = goBack;
            _LinkImage = linkImage;
            _ImageAlign = imageAlign;
            _Text = text;
            // BackCount is derived, not passed: a backward step counts as one page, so goBack true
            // gives 1 and false gives 0; the setter can change it afterwards.
            _BackCount = goBack ? 1 : 0;
            _Visible = visible;
        }



        #endregion

        #region Public Methods




        /// <summary>
        /// Each button property is assigned only when it differs from the value the button already
        /// has, so unchanged properties are left alone.
        /// </summary>
        public void ApplyToButton(ToolButton btn)
        {
            if (Text != btn.Text)
                btn.Text = Text;
            if (Visible != btn.Visible)
                btn.Visible = Visible;
            if (Enabled != btn.Enabled)
                btn.Enabled = Enabled;
            // The tag is the back count when GoBack is set, otherwise the target page; with GoBack
            // true and BackCount 1 the tag becomes the boxed integer 1.
            object tag = (GoBack ? BackCount : TargetPage);
            if (tag != btn.Tag)
                btn.Tag = tag;
            // The LinkImage enum value is used directly as the index into the button's image list,
            // so the enum order has to match the order of images in that list.
            int ind = (int)LinkImage;
            if (ind != btn.ImageIndex)
                btn.ImageIndex = ind;
            if (ImageAlign != btn.ImageAlign)
                btn.ImageAlign = ImageAlign;
        }



        #endregion


        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        public WizardLinkImage LinkImage
        {
            get { return _LinkImage;}
            set {_LinkImage = value;}
        }

        public ContentAlignment ImageAlign
        {
            get { return _ImageAlign;}
            set {_ImageAlign = value;}
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public WizardPage TargetPage
        {
            get { return _TargetPage; }
            set { _TargetPage = value; }
        }

        public bool GoBack
        {
            get { return _GoBack; }
            set { _GoBack = value; }
        }

        public int BackCount
        {
            get { return _BackCount;}
            set { _BackCount = value; }
        }

	    public bool Visible
	    {
		    get { return _Visible; }
		    set { _Visible = value; }
	    }
    }




    #endregion
}
