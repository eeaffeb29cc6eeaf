/*
 * Code-behind for the shading correction wizard; it only loads its XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities.Image;

namespace Pellalin.NX.Controls
{
   public partial class ShadingCorrectionWizard
   {
      public ShadingCorrectionWizard()
      {
         InitializeComponent();
      }
   }
}
