// Stands in for the PowerPoint primary interop assembly (Microsoft.Office.Interop.PowerPoint, not
// served): only the members the code calls. PowerPoint runs once in this process and every
// Application is that one, as PowerPoint is one per machine; it holds in memory the presentations
// the imaging export (184) adds, their slides, the text of the slides' shapes and the pictures added
// to them. Nothing is shown, drawn or saved: text is measured from its length and font size.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application : ComObject
    {
        private static readonly PresentationList s_presentations = new PresentationList();
        private static MsoTriState s_visible = MsoTriState.msoFalse;

        static Application()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public MsoTriState Visible { get { return s_visible; } set { s_visible = value; } }
        public Presentations Presentations { get { return s_presentations; } }
    }

    public interface Presentations : IEnumerable
    {
        int Count { get; }
        Presentation Add(MsoTriState withWindow);
    }

    internal class PresentationList : Presentations
    {
        private readonly List<Presentation> _presentations = new List<Presentation>();

        public int Count { get { return _presentations.Count; } }

        public Presentation Add(MsoTriState withWindow)
        {
            Presentation presentation = new PresentationObject();
            _presentations.Add(presentation);
            return presentation;
        }

        public IEnumerator GetEnumerator()
        {
            return _presentations.GetEnumerator();
        }
    }

    public interface _Presentation
    {
        Slides Slides { get; }
    }

    public interface Presentation : _Presentation
    {
    }

    internal class PresentationObject : ComObject, Presentation
    {
        private readonly SlideList _slides = new SlideList();

        static PresentationObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public Slides Slides { get { return _slides; } }
    }

    public interface Slides
    {
        int Count { get; }
        Slide Add(int index, PpSlideLayout layout);
    }

    internal class SlideList : Slides
    {
        private readonly List<Slide> _slides = new List<Slide>();

        public int Count { get { return _slides.Count; } }

        // Every layout gives a slide of 720 by 540 points with a title placeholder across the top
        // (44-point text) and one body placeholder beneath it (32-point text).
        public Slide Add(int index, PpSlideLayout layout)
        {
            Slide slide = new SlideObject(new[]
            {
                new ShapeObject(36, 21.6f, 648, 90, new PlaceholderText(44)),
                new ShapeObject(36, 126, 648, 356.4f, new PlaceholderText(32))
            });
            _slides.Insert(index - 1, slide);
            return slide;
        }
    }

    public interface Slide
    {
        Shapes Shapes { get; }
    }

    internal class SlideObject : ComObject, Slide
    {
        private readonly ShapeList _shapes;

        static SlideObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public SlideObject(IEnumerable<Shape> placeholders)
        {
            _shapes = new ShapeList(placeholders);
        }

        public Shapes Shapes { get { return _shapes; } }
    }

    public interface Shapes
    {
        int Count { get; }
        Shape this[object index] { get; }
        Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height);
    }

    internal class ShapeList : Shapes
    {
        private readonly List<Shape> _shapes;

        public ShapeList(IEnumerable<Shape> placeholders)
        {
            _shapes = placeholders.ToList();
        }

        public int Count { get { return _shapes.Count; } }

        // By position, from 1.
        public Shape this[object index] { get { return _shapes[(int)index - 1]; } }

        // The picture is read in at once, so its file may go afterwards.
        public Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height)
        {
            Shape picture = new ShapeObject(left, top, width, height, null) { Picture = File.ReadAllBytes(fileName) };
            _shapes.Add(picture);
            return picture;
        }
    }

    public interface Shape
    {
        TextFrame TextFrame { get; }
        float Left { get; }
        float Top { get; }
        float Width { get; }
        float Height { get; }
    }

    internal class ShapeObject : Shape
    {
        public ShapeObject(float left, float top, float width, float height, TextFrame textFrame)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            TextFrame = textFrame;
        }

        // Null for a picture, which holds no text.
        public TextFrame TextFrame { get; }
        public float Left { get; }
        public float Top { get; }
        public float Width { get; }
        public float Height { get; }
        // The bytes of an added picture's file.
        internal byte[] Picture { get; set; }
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

    // The text of a placeholder, which is its own text frame, text range and font. Its bounds are
    // its lines (split at PowerPoint's paragraph and line breaks), each 1.2 times the font size high,
    // and its longest line at half the font size for each character.
    internal class PlaceholderText : TextFrame, TextRange, Font
    {
        public PlaceholderText(float size)
        {
            Text = "";
            Size = size;
        }

        public TextRange TextRange { get { return this; } }
        public string Text { get; set; }
        public float BoundHeight { get { return _Lines().Length * Size * 1.2f; } }
        public float BoundWidth { get { return _Lines().Max(line => line.Length) * Size / 2; } }
        public Font Font { get { return this; } }
        public float Size { get; set; }

        private string[] _Lines()
        {
            return Text.Split('\r', '\v');
        }
    }

    public enum PpSlideLayout
    {
        ppLayoutTitle = 1,
        ppLayoutText = 2,
        ppLayoutObject = 16
    }
}
