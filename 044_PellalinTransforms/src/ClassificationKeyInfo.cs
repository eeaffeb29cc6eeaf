/*
 * Holds one classification label name and its WPF display color, both fixed once the object is
 * constructed.
 */
namespace Pellalin.Transforms
{
    using System.Windows.Media;

    public class ClassificationKeyInfo
    {
        public string LabelName { get; private set; }

        public Color LabelColor { get; private set; }

        public ClassificationKeyInfo(string labelName, Color labelColor)
        {
            this.LabelName = labelName;
            this.LabelColor = labelColor;
        }
    }
}
