/*
 * Code-behind for the chart settings dialog. OK sets DialogResult to true and Cancel sets it to
 * false, which closes the window and becomes the value ShowDialog returns to the caller.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Pellalin.NX.Controls
{
   [SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Multi" )]
   public partial class MultiWellDisplayChartSettingsDialog
   {
      public MultiWellDisplayChartSettingsDialog()
      {
         InitializeComponent();
      }

      void _HandleOkClick( object sender, RoutedEventArgs e )
      {
         DialogResult = true;
      }

      void _HandleCancelClick( object sender, RoutedEventArgs e )
      {
         DialogResult = false;
      }
   }
}
