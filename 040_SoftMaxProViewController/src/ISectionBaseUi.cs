/*
 * Declares the UI-side actions a section view performs, from printing and renaming to graph
 * settings, plus thumbnail size, view switching and a WPF element for printing.
 */
using System.Windows;

namespace SoftMaxPro.ViewController
{
    public interface ISectionBaseUi
    {
        void Print();
        void PrintPreview();
        void Rename();
        void Settings();
        void TemplateEditor();
        void NewFormula();
        void AcquiredDataDisplay();
        double ThumbnailWidth { get; }
        double ThumbnailHeight { get; }
        void SwitchBetweenViews(bool isAlternateViewSelected);
        FrameworkElement GetFrameworkElementForPrinting();
        void GraphSettings();
        void GraphAppearance();
    }
}
