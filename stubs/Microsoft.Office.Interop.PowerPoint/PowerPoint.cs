// Stands in for the PowerPoint primary interop assembly (Microsoft.Office.Interop.PowerPoint, not
// served): only the members the code calls. No PowerPoint runs here: starting one fails as on a
// machine without PowerPoint (class not registered), and no other object can be had without it.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Application()
        {
            // REGDB_E_CLASSNOTREG, as COM answers where PowerPoint is not installed.
            throw new COMException("PowerPoint is not installed.", unchecked((int)0x80040154));
        }

        public MsoTriState Visible { get; set; }
        public Presentations Presentations { get; }
    }

    public interface Presentations : IEnumerable
    {
        int Count { get; }
        Presentation Add(MsoTriState withWindow);
    }

    public interface _Presentation
    {
        Slides Slides { get; }
    }

    public interface Presentation : _Presentation
    {
    }

    public interface Slides
    {
        int Count { get; }
        Slide Add(int index, PpSlideLayout layout);
    }

    public interface Slide
    {
        Shapes Shapes { get; }
    }

    public interface Shapes
    {
        int Count { get; }
        Shape this[object index] { get; }
        Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height);
    }

    public interface Shape
    {
        TextFrame TextFrame { get; }
        float Left { get; }
        float Top { get; }
        float Width { get; }
        float Height { get; }
    }

    public interface TextFrame
    {
        TextRange TextRange { get; }
    }

    public interface TextRange
    {
        string Text { get; set; }
        float BoundHeight { get; }
        float BoundWidth { get; }
        Font Font { get; }
    }

    public interface Font
    {
        float Size { get; set; }
    }

    public enum PpSlideLayout
    {
        ppLayoutTitle = 1,
        ppLayoutText = 2,
        ppLayoutObject = 16
    }
}
