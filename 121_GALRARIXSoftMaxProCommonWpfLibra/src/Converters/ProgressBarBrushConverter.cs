/*
 * Builds a DrawingBrush for a progress bar out of rounded bars 3 wide, spaced 5 apart. In
 * determinate mode the bars fill the given width. In indeterminate mode a short strip of bars is
 * shifted by an endlessly repeating animation. Missing or mistyped input, or a width or height
 * that is not positive and finite, gives null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Animation;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
  public class ProgressBarBrushConverter: IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      Type doubleType = typeof(double);

      // Values must come in this order: a Brush, a bool, then three doubles for width, height and
      // fill value.
      if (values == null ||
      values.Length != 5 ||
      values[0] == null ||
      values[1] == null ||
      values[2] == null ||
      values[3] == null ||
      values[4] == null ||
      !typeof(Brush).IsAssignableFrom(values[0].GetType()) ||
      !typeof(bool).IsAssignableFrom(values[1].GetType()) ||
      !doubleType.IsAssignableFrom(values[2].GetType()) ||
      !doubleType.IsAssignableFrom(values[3].GetType()) ||
      !doubleType.IsAssignableFrom(values[4].GetType()))
        return null;

      Brush foreground = (Brush)values[0];
      bool isIndeterminate = (bool)values[1];

      double width = (double)values[2];
      double height = (double)values[3];
      double percent = (double)values[4];

      if (width <= 0 || Double.IsInfinity(width) || Double.IsNaN(width) || height <= 0 || Double.IsInfinity(height) || Double.IsNaN(height))
        return null;

      DrawingBrush resultBrush = new DrawingBrush();
      resultBrush.Viewbox = resultBrush.Viewport = new Rect(0, 0, width, height);
      resultBrush.ViewboxUnits = resultBrush.ViewportUnits = BrushMappingMode.Absolute;
      resultBrush.TileMode = TileMode.None;
      resultBrush.Stretch = Stretch.None;

      DrawingGroup drawings = new DrawingGroup();
      var openedGroup = drawings.Open();

      double processed = 0;

      if (isIndeterminate)
      {
        // For width 100 this gives 20 moves over 2000 ms, with key frames 5, 10, ... 100 spread
        // evenly in time.
        int movesCount = (int)Math.Ceiling(width / 5);
        double duration = movesCount * 100;
        DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames
        {
          Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
          RepeatBehavior = RepeatBehavior.Forever
        };
        for (int i = 1; i <= movesCount; i++)
        {
          double time = i * 5;
          animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(time, KeyTime.Uniform));
        }
        double lastTime = movesCount * 5;
        double indicatorWidth = width * 0.3;
        // The viewbox is widened leftward by lastTime to hold a second copy of the strip; width
        // 100 gives a 30-wide strip and a box from -100 spanning 130.
        resultBrush.Viewbox = resultBrush.Viewport = new Rect(-lastTime, 0, indicatorWidth + lastTime, height);
        TranslateTransform transform = new TranslateTransform
        {
        };
        transform.BeginAnimation(TranslateTransform.XProperty, animation);
        resultBrush.Transform = transform;
        for (; processed + 3 < indicatorWidth; processed += 5)
          openedGroup.DrawRoundedRectangle(foreground, null, new Rect(-lastTime + processed, 0, 3, height), 2, 2);
        // Setting width to the strip width and resetting processed lets the loop below draw the
        // strip's second copy starting at 0.
        width = indicatorWidth;
        processed = 0;
      }

      for (; processed + 3 < width; processed += 5)
        openedGroup.DrawRoundedRectangle(foreground, null, new Rect(processed, 0, 3, height), 2, 2);

      // Check if there is a remainder!
      var diff = width - processed;

      // A final partial bar is drawn only in determinate mode when the fill value equals the
      // width; width 12 gives bars at 0 and 5 and a 2-wide piece at 10.
      if (!isIndeterminate && diff > 0 && Math.Abs(width - percent) < 0.00001)
        openedGroup.DrawRoundedRectangle(foreground, null, new Rect(processed, 0, diff, height), 2, 2);

      openedGroup.Close();

      resultBrush.Drawing = drawings;
      return resultBrush;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
