/*
 * A user control with a Title and a single hosted element. Whenever RoundedUIContent changes, the
 * property callback moves the new element into mContentHolder, replacing what was there.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Interaction logic for RoundedUI.xaml
    /// </summary>
    public partial class RoundedUI : UserControl
    {
        #region dependency property
        /// <summary>
        /// The default is an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
           DependencyProperty.Register("Title", typeof(string), typeof(RoundedUI), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// The default is null. The changed callback runs only when the value actually changes, and
        /// it is the only path that fills the holder.
        /// </summary>
        public static readonly DependencyProperty RoundedUIContentProperty =
           DependencyProperty.Register("RoundedUIContent", typeof(UIElement), typeof(RoundedUI), new FrameworkPropertyMetadata(null, OnRounderUIContentChanged));
        #endregion

        #region constructor
        public RoundedUI()
        {
            InitializeComponent();
        }
        #endregion

        #region dependency properties
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Called when the value of RoundedUIContent is changed.
        /// </summary>        
        private static void OnRounderUIContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RoundedUI).SetRoundedUIContent();
        }

        public UIElement RoundedUIContent
        {
            get { return (UIElement)GetValue(RoundedUIContentProperty); }
            set { SetValue(RoundedUIContentProperty, value); }
        }
        #endregion

        #region function
        /// <summary>
        /// This methods puts the rounded ui content into the content holder
        /// </summary>
        private void SetRoundedUIContent()
        {
            //Clear the content holder
            if (mContentHolder.Children.Count > 0 && !mContentHolder.Children[0].Equals(RoundedUIContent))
            {
                // Removing the old element keeps the holder to one child, and setting the property
                // to null leaves the holder empty.
                mContentHolder.Children.Clear();
            }
            if (this.RoundedUIContent != null)
            {
                // The element becomes a child of the holder, so it must not already belong to
                // another panel.
                mContentHolder.Children.Add(this.RoundedUIContent);
            }
        }
        #endregion
    }
}
