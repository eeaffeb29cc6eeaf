using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.Printing
{
    /// <summary>
    /// One printed page: the header, the content and the footer laid out by the presenter style of
    /// PageTemplates.xaml (parts PART_PageContainer, PART_Header, PART_Content, PART_Footer). The
    /// page templates bind to Report for the page number and the page count.
    /// </summary>
    public class SMPPagePresenter : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(SMPPagePresenter));

        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(SMPPagePresenter));

        public static readonly DependencyProperty FooterProperty =
            DependencyProperty.Register("Footer", typeof(object), typeof(SMPPagePresenter));

        public static readonly DependencyProperty FooterTemplateProperty =
            DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(SMPPagePresenter));

        /// <summary>
        /// The report whose page this is; null when the presenter only measures the page areas.
        /// </summary>
        public SMPPagePresenter(SMPReport report)
        {
            Report = report;
        }

        public SMPReport Report { get; private set; }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        public DataTemplate FooterTemplate
        {
            get { return (DataTemplate)GetValue(FooterTemplateProperty); }
            set { SetValue(FooterTemplateProperty, value); }
        }

        /// <summary>
        /// Origin of the printable area on the paper; the page is shifted by it.
        /// </summary>
        public Vector PageOriginInternal
        {
            get { return new Vector(Padding.Left, Padding.Top); }
            set { Padding = new Thickness(value.X, value.Y, 0, 0); }
        }
    }
}
