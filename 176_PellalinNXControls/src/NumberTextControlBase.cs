namespace Pellalin.NX.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The text box that the number boxes derive from; each of them filters typed text in
    /// OnPreviewTextInput.
    /// </summary>
    public class NumberTextControlBase : TextBox
    {
    }
}
