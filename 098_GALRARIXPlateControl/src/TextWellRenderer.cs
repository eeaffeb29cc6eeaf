/*
 * Draws a list of strings as single-line text, each trimmed with an ellipsis to the content width
 * and stacked top to bottom in one DrawingVisual, then centres that block in the content area with
 * a translate transform. Changes to the items, font size, sizing flag or selection only set a
 * dirty flag; MeasureOverride or ArrangeOverride rebuilds the text through _RecreateText when the
 * flag is set or no visual exists. Measure reports a height that follows the text, so the control
 * grows or shrinks with its lines, while width comes from the available space.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    public class TextWellRenderer : WellRendererBase
    {
        /// <summary>
        /// Read only while lines are positioned in _RecreateText; it has no change callback here,
        /// so a new alignment shows at the next rebuild.
        /// </summary>
        public static DependencyProperty HorizontalContentAlignmentProperty =
            Control.HorizontalContentAlignmentProperty.AddOwner(typeof (TextWellRenderer),
                new FrameworkPropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// A value of 0 or less makes _RecreateText fall back to the inherited TextElement font
        /// size.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(
            "FontSize", typeof (double), typeof (TextWellRenderer),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                               FrameworkPropertyMetadataOptions.AffectsRender, OnFontSizePropertyChanged
                ));

        public static readonly DependencyProperty IsSizingToContentProperty = DependencyProperty.Register(
            "IsSizingToContent", typeof (bool), typeof (TextWellRenderer),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                 FrameworkPropertyMetadataOptions.AffectsRender,
                OnIsSizingToContentChanged));

        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items", typeof (IEnumerable<string>), typeof (TextWellRenderer),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender, OnItemsPropertyChanged));

        /// <summary>
        /// The font fields are static, so typeface, weight and style are taken once, from the first
        /// instance that rebuilds its text, and shared by every instance after that.
        /// </summary>
        private static Typeface mFontFamily;

        private static FontWeight mFontWeight;

        private static FontStyle mFontStyle;

        private bool mVisualIsDirty;

        /// <summary>
        /// Holds the available content size during a rebuild and the text block's size afterwards;
        /// ArrangeOverride centres against the latter.
        /// </summary>
        private Size mVisualSize;

        private double mCurrentVisualHeight;

        public TextWellRenderer()
        {
            // Keeps text larger than the content area, which gets negative centring offsets, from
            // drawing outside the element.
            ClipToBounds = true;
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        private static void OnFontSizePropertyChanged(DependencyObject d ,DependencyPropertyChangedEventArgs e)
        {
            var that = (TextWellRenderer)d;
            var fontSizeProperty = (double)e.OldValue;
            var fontSize = that.FontSize;
            that.OnFontSizePropertyChanged(fontSizeProperty, fontSize);
        }

        /// <summary>
        /// Font size changes rely on AffectsMeasure to lay out again, and mark the visual dirty so
        /// the text is rebuilt at the new size.
        /// </summary>
        protected virtual void OnFontSizePropertyChanged(double oldFontSize, double newFontSize)
        {
            mVisualIsDirty = true;
        }

        public bool IsSizingToContent
        {
            get { return (bool)GetValue(IsSizingToContentProperty); }
            set { SetValue(IsSizingToContentProperty, value); }
        }

        private static void OnIsSizingToContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (TextWellRenderer)d;
            that.OnIsSizingToContentChanged();
        }

        protected virtual void OnIsSizingToContentChanged()
        {
            mVisualIsDirty = true;
        }

        public IEnumerable<string> Items
        {
            get { return (IEnumerable<string>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        private static void OnItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (TextWellRenderer)d;
            that.OnItemsChanged();
        }

        protected virtual void OnItemsChanged()
        {
            mVisualIsDirty = true;
        }

        /// <summary>
        /// The foreground brush depends on IsSelected, so a selection change needs new text.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            mVisualIsDirty = true;

            base.OnSelectionChanged();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            base.MeasureOverride(availableSize);
            
            // Content drops one pixel of width and the label strip plus one pixel of height, with
            // zero as the floor.
            var contentWidth = availableSize.Width > 1 ? availableSize.Width - 1 : 0.0;
            var contentHeight = availableSize.Height > LabelHeight + 1 ? availableSize.Height - LabelHeight - 1 : 0.0;

            var contentSize = new Size(contentWidth, contentHeight);

            if (MainContentVisual == null || mVisualIsDirty)
            {
                mCurrentVisualHeight = _RecreateText(contentSize);
            }

            // Desired height follows the text: three 16-pixel lines with LabelHeight 20 give 48 +
            // 20 + 1 = 69.
            var x = mCurrentVisualHeight + LabelHeight + 1;
            
            return new Size(double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width, x);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var contentWidth = finalSize.Width > 1 ? finalSize.Width - 1 : 0.0;
            var contentHeight = finalSize.Height > LabelHeight + 1 ? finalSize.Height - LabelHeight - 1 : 0.0;

            var contentSize = new Size(contentWidth, contentHeight);

            // Repeats the rebuild check because a change may mark the visual dirty after measure
            // has run.
            if (MainContentVisual == null || mVisualIsDirty)
            {
                mCurrentVisualHeight = _RecreateText(contentSize);
            }

            if (MainContentVisual != null)
            {
                var t = MainContentVisual.Transform as TranslateTransform;
                // Offsets centre the text block in the content area: content 100x60 and text 80x32
                // give (10, 14).
                var x = (contentSize.Width - mVisualSize.Width)/2.0;
                var y = (contentSize.Height - mVisualSize.Height)/2.0;

                if (t == null)
                {
                    MainContentVisual.Transform = new TranslateTransform(x, y);
                }
                else
                {
                    t.X = x;
                    t.Y = y;
                }
            }
            return base.ArrangeOverride(finalSize);
        }

        private double _RecreateText(Size finalSize)
        {
            if (mFontFamily == null)
            {
                mFontFamily = TextElement.GetFontFamily(this).GetTypefaces().FirstOrDefault();
                mFontWeight = TextElement.GetFontWeight(this);
                mFontStyle = TextElement.GetFontStyle(this);
            }
            mVisualIsDirty = false;
            // The available size is stored first so the size guard and MaxTextWidth below use it;
            // it is replaced by the text block's size at the end.
            mVisualSize = new Size(finalSize.Width, finalSize.Height);
            var totalHeight = 0.0;
            var maxWidth = 0.0;

            if (MainContentVisual != null)
            {
                MainContentVisual = null;
            }

            // With zero width or height, or no items, no visual is created and 0 is returned,
            // making the measured content height 0.
            if (mVisualSize.Width > Double.Epsilon && mVisualSize.Height > Double.Epsilon && Items != null && Items.Count() > 0)
            {
                var foregroundBrush = IsSelected ? SelectedForegroundBrush : UnselectedForegroundBrush;
                var dv = new DrawingVisual();
                using (var dc = dv.RenderOpen())
                {
                    var y = 0.0;
                    var lines = new List<FormattedText>();
                    // Every line is formatted first so the widest one is known before any is
                    // drawn.
                    foreach (var txt in Items)
                    {
                        var line = new FormattedText(txt, CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight, mFontFamily,
                            FontSize > 0 ? FontSize : TextElement.GetFontSize(this), foregroundBrush)
                        {
                            Trimming = TextTrimming.CharacterEllipsis,
                            MaxTextWidth = mVisualSize.Width,
                            MaxLineCount = 1
                        };
                        line.SetFontWeight(mFontWeight);
                        line.SetFontStyle(mFontStyle);
                        maxWidth = Math.Max(maxWidth, line.Width);
                        lines.Add(line);
                    }

                    foreach (var l in lines)
                    {
                        var x = 0.0;
                        // Center and Stretch centre each line within the widest one, Right aligns
                        // it to that line's right edge, and other values leave it at 0: with a
                        // widest line of 80, a 50-wide line sits at 15 when centred and 30 when
                        // right aligned.
                        switch (HorizontalContentAlignment)
                        {
                            case HorizontalAlignment.Center:
                            case HorizontalAlignment.Stretch:
                                x = (maxWidth - l.Width) / 2;
                                break;
                            case HorizontalAlignment.Right:
                                x = (maxWidth - l.Width);
                                break;
                        }
                        totalHeight += l.Height;
                        dc.DrawText(l, new Point(x, y));
                        y += l.Height;
                    }
                }
                MainContentVisual = dv;
            }
            mVisualSize = new Size(maxWidth, totalHeight);
            return totalHeight;
        }
    }
}
