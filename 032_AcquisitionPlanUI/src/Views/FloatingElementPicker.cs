using System.Windows.Controls;

namespace AcquisitionPlanUI.Views
{
    /// <summary>
    /// The floating picker shown after a drop that needs a choice; it shows the
    /// FloatingElementPickerViewModel it is given as DataContext.
    /// </summary>
    public class FloatingElementPicker : UserControl
    {
    }
}
