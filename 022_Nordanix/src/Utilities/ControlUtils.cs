/*
 * Collects WinForms helpers: capturing a control into a bitmap through a window message carrying
 * the bitmap's device context, drawing 3D borders, walking child controls, and drawing image-list
 * images with a color mask or reduced to one color. SyncWindow is a hidden native window that runs
 * delegates on the thread that created it. BeginInvoke and Invoke store the delegate in a table
 * under a numeric key and post or send a WM_USER message carrying that key. WndProc then removes
 * the entry and invokes it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Nordanix.Controls;

namespace Utilities
{
  public class ControlUtils
  {
    /// <summary>
    /// Frees the icon handle that DrawImageMask gets from the image list.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr hIcon);

    public static Bitmap GrabControl(Control control)
    {
      Bitmap image = new Bitmap(control.Width, control.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

      using (Graphics g = Graphics.FromImage(image))
      {
        IntPtr hdc = g.GetHdc();
        try
        {
          // Asks the control to draw itself into the bitmap's device context; ReleaseHdc in
          // finally returns the context even if sending fails.
          NativeMethods.SendMessage(control.Handle, 791, (int)hdc, 63);
        }
        finally
        {
          g.ReleaseHdc(hdc);
        }
      }
      return image;
    }

    public static Bitmap GrabControlClientArea(Control control)
    {
      // Adjust graphics for the true control location
      Point clientOrg = control.PointToScreen(new Point(0, 0));
      // Offset from the control's position to its client origin on screen. For example, a form at
      // (100, 100) whose client area starts at screen (108, 131) gives (-8, -31), which shifts the
      // drawing so the client area lands at the bitmap's (0, 0).
      Point controlOrg = new Point(control.Location.X - clientOrg.X, control.Location.Y - clientOrg.Y);

      // Create a bitmap that is big enough to hold the client area
      Bitmap image = new Bitmap(control.ClientSize.Width, control.ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

      using (Graphics g = Graphics.FromImage(image))
      {
        IntPtr hdc = g.GetHdc();
        try
        {
          NativeMethods.OffsetViewportOrgEx(hdc, controlOrg.X, controlOrg.Y, IntPtr.Zero);
          NativeMethods.SendMessage(control.Handle, 791, (int)hdc, 60);
        }
        finally
        {
          g.ReleaseHdc(hdc);
        }
      }
      return image;
    } 
        
    public static void DrawBorder3D(Graphics g, Rectangle r, Color backColor, bool raised)
		{
      // Shrinking by one pixel keeps Right and Bottom inside the area: Rectangle(0, 0, 10, 10)
      // then draws its edges at x 9 and y 9.
      r.Width--; r.Height--;
      using (Pen penDark = new Pen(ControlPaint.Dark(backColor)))
      {
        using (Pen penLight = new Pen(ControlPaint.LightLight(backColor)))
        {
          // Raised puts the light edge on the top and left and the dark edge on the bottom and
          // right; sunken swaps them.
          if (raised)
          {
            g.DrawLines(penLight, new Point[] { new Point(r.Left, r.Bottom), new Point(r.Left, r.Top), new Point(r.Right, r.Top) });
            g.DrawLines(penDark, new Point[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Right, r.Top) });
          }
          else
          {
            g.DrawLines(penDark, new Point[] { new Point(r.Left, r.Bottom), new Point(r.Left, r.Top), new Point(r.Right, r.Top) });
            g.DrawLines(penLight, new Point[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Right, r.Top) });
          }
        }
      }
    }


		// inline function to map a point on the parent to client coords of child if it exists
		public static void MapToChild(ref Control c, ref Point p)
		{
			// Moves only one level down; when no child is at the point, both ref arguments are
			// left unchanged.
			Control t = c.GetChildAtPoint(p);
			if (t != null)
			{
				p = t.PointToClient(c.PointToScreen(p));
				c = t;
			}
		}

    public static void VisitAllChildren(Control parent, VisitControlHandler onVisit)
    {
      // Breadth-first walk: every descendant is visited level by level, and the parent itself is
      // not passed to onVisit.
      System.Collections.Queue childControls = new System.Collections.Queue(parent.Controls);
      while (childControls.Count > 0)
      {
        Control child = (Control)childControls.Dequeue();

        // Visit it.
        onVisit(child);

        // Enqueue any children.
        if (child.Controls.Count > 0)
        {
          foreach (Control c in child.Controls)
            childControls.Enqueue(c);
        }
      }
    }

    public static void DrawImageMask(Graphics g, ImageList images, int imageIndex, int x, int y, Color maskColor)
    {
      // Gets a native icon handle for the image, which the finally block destroys after drawing.
      IntPtr image = NativeMethods.ImageList_GetIcon(images.Handle, imageIndex, 16u);
      try
      {
        System.Drawing.Imaging.ColorMap cmap = new System.Drawing.Imaging.ColorMap();
        using (System.Drawing.Imaging.ImageAttributes att = new System.Drawing.Imaging.ImageAttributes())
        {
          // Black pixels are remapped to maskColor while drawing, and white is made transparent
          // first.
          cmap.OldColor = Color.Black;
          cmap.NewColor = maskColor;
          att.SetRemapTable(new System.Drawing.Imaging.ColorMap[] { cmap });

          Bitmap bitmap = Bitmap.FromHicon(image);
          bitmap.MakeTransparent(Color.White);
          using (bitmap)
            g.DrawImage(bitmap, new Rectangle(x, y, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, att);
        }		
      }
      finally
      {
        DestroyIcon(image);
      }
    }

    public static void MakeImageMonochrome(Bitmap image, Color monochromeColor, MonochromeMode mode, int cutoff)
    {
      // Reads and writes pixels as 4-byte RGBQUAD values, so only 32-bit ARGB bitmaps are
      // accepted.
      if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
        throw new ArgumentException("Image must be in 32-bit ARGB format.", "image");

      System.Drawing.Imaging.BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
      try
      {
        int stride = bitmapData.Stride;
        IntPtr rowStart = bitmapData.Scan0;
        NativeMethods.RGBQUAD tempRgbQuad;
        NativeMethods.RGBQUAD monoRgbQuad = new NativeMethods.RGBQUAD();

        monoRgbQuad.red = monochromeColor.R;
        monoRgbQuad.green = monochromeColor.G;
        monoRgbQuad.blue = monochromeColor.B;
        monoRgbQuad.alpha = monochromeColor.A;
        NativeMethods.RGBQUAD white = new NativeMethods.RGBQUAD();
        byte temp;
        // Pixels at or above the cutoff are written with every channel 0, including alpha, so they
        // become fully transparent.
        temp = white.red = white.green = white.blue = 0;
        white.alpha = 0;
        for (int y = 0; y < image.Height; y++)
        {
          // Keeps the start of the row so the next row is found by adding the stride, which can be
          // larger than width × 4.
          IntPtr addr = rowStart;
          for (int x = 0; x < image.Width; x++)
          {
            tempRgbQuad = (NativeMethods.RGBQUAD)Marshal.PtrToStructure(rowStart, typeof(NativeMethods.RGBQUAD));
            // Pixels that are already fully transparent are left untouched.
            if (tempRgbQuad.alpha > 0)
            {
              int intensity;
              // Simple averages the channels: (30, 60, 90) gives 60. The other mode takes (max +
              // min) / 2: (30, 60, 90) gives (90 + 30) / 2 = 60, and (0, 0, 200) gives 100 where
              // Simple gives 66. With cutoff 128, both pixels become monochromeColor.
              if (mode == MonochromeMode.Simple)
                intensity = (tempRgbQuad.red + tempRgbQuad.green + tempRgbQuad.blue) / 3;
              else
              {
                int max = Math.Max(Math.Max(tempRgbQuad.red, tempRgbQuad.green), tempRgbQuad.blue);
                int min = Math.Min(Math.Min(tempRgbQuad.red, tempRgbQuad.green), tempRgbQuad.blue);
                intensity = (max + min) / 2;
              }

              if (intensity < cutoff)
                Marshal.StructureToPtr(monoRgbQuad, rowStart, false);
              else
                Marshal.StructureToPtr(white, rowStart, false);
            }
            // Incrament one px
            rowStart = (IntPtr)(rowStart.ToInt64() + Marshal.SizeOf(tempRgbQuad));
          }
          //Incrament one row
          rowStart = (IntPtr)(addr.ToInt64() + stride);
        }
      }
      finally
      {
        image.UnlockBits(bitmapData);
      }
    }

    public static void DrawImageMonochrome(Graphics g, ImageList images, int imageIndex, int x, int y, Color monochromeColor, MonochromeMode mode, int cutoff)
    {
      // The image is changed in place and disposed after drawing; MakeImageMonochrome throws
      // unless it is 32-bit ARGB.
      Bitmap image = (Bitmap)images.Images[imageIndex];
      MakeImageMonochrome(image, monochromeColor, mode, cutoff);
      using (image)
        g.DrawImageUnscaled(image, x, y);
    }
  }


  /// <summary>
  /// Hidden message-only window that runs delegates on its creating thread through WM_USER
  /// messages; DelegateTable and _UniqueKey are shared by callers on any thread and guarded by
  /// lock(this).
  /// </summary>
  public class SyncWindow : NativeWindow, IDisposable
  {		
    private const int WM_USER = 1024;

    private int _UniqueKey = 0;

    [DllImport("user32.dll")]
    static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    
    [DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    
    [DllImport("user32.dll")]
    static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

    [DllImport("kernel32.dll")]
    static extern int GetCurrentThreadId();
    
    /// <summary>
    /// Carries one pending call; WndProc fills Result so Invoke can read it after SendMessage
    /// returns.
    /// </summary>
    private class DelegateInfo
    {
      public Delegate Callback;
      public object[] Args;
      public object Result;

      public DelegateInfo(Delegate callback, object[] args)
      {
        Callback = callback;
        Args = args;
      }
    }
    private Hashtable DelegateTable = new Hashtable();

    public SyncWindow() { Reset(); }
		
    /// <summary>
    /// Recreates the window and drops all pending entries; messages already queued for dropped keys
    /// find no table entry and do nothing.
    /// </summary>
    public void Reset()
    {
      lock(this)
      {
        if (this.Handle != IntPtr.Zero) DestroyHandle();
			
        CreateHandle(new CreateParams());
        _UniqueKey = 0;
        DelegateTable.Clear();
      }
    }

    private int GetUniqueKey()
    {
      // Keys start at 1 after Reset and increase by one on each call.
      return (++_UniqueKey) % int.MaxValue;
    }
		
    // Handle the WM_USER message used to invoke a delegate
    protected override void WndProc(ref Message m)
    {
      if (m.Msg != WM_USER)
        base.WndProc(ref m);
      else
      {
        DelegateInfo delegateInfo = null;
        int key = m.WParam.ToInt32();
        lock(this)
        {
          // Each entry is removed when handled, so one key runs its delegate at most once.
          if (DelegateTable.Contains(key))
          {
            // Get the delegate information
            delegateInfo = (DelegateInfo)DelegateTable[key];
            DelegateTable.Remove(key);
          }
        }
        // Exceptions from the delegate are unwrapped from TargetInvocationException and rethrown
        // on the window's thread inside message handling.
        if (delegateInfo != null && delegateInfo.Callback != null)
        {        
          try
          {
            // Invoke the delegate with the args and save result
            delegateInfo.Result = delegateInfo.Callback.DynamicInvoke(delegateInfo.Args);
          }
          catch (System.Reflection.TargetInvocationException tie)
          {
            // Callbacks wrap the real exception in a TargetInvocationException - unwrap and rethrow 
            throw tie.GetBaseException();
          }
        }
      }
    }
		
    /// <summary>
    /// Returns at once; the delegate runs later when the window's thread pumps the posted message,
    /// and its result is discarded.
    /// </summary>
    public void BeginInvoke(Delegate callback, params Object[] args)
    {
      lock(this)
      {
        int key = GetUniqueKey();
        DelegateTable[key] = new DelegateInfo(callback, args);
        // Put delegate invocation on the windows message queue
        PostMessage(Handle, WM_USER, key, 0);
      }
    }

    /// <summary>
    /// SendMessage blocks until the window's thread handles the message, so Result is set when it
    /// returns; a void delegate yields null.
    /// </summary>
    public Object Invoke(Delegate callback, params Object[] args)
    {
      // Create the delegate info
      DelegateInfo delegateInfo = new DelegateInfo(callback, args);
      int key;
      lock(this)
      {
        key = GetUniqueKey();
        DelegateTable[key] = delegateInfo;
      }      

      // Send the message to call the delegate - will not return until delegateInfo.Result is set in delegate message handler
      SendMessage(Handle, WM_USER, key, 0);

      // Return the delegate result
      return delegateInfo.Result;
    }

    public bool InvokeRequired
    {
      get
      {
        // Determine if we are on the same thread as the one that created this window
        int processId;
        // GetWindowThreadProcessId returns the thread that created the window, so this is true
        // when the caller is on any other thread.
        return (GetCurrentThreadId() != GetWindowThreadProcessId(Handle, out processId)); 
      }
    }
    
    /// <summary>
    /// Destroys the native window; pending table entries are not run.
    /// </summary>
    public virtual void Dispose()
    {
      // Cleanup native window
      if (Handle != IntPtr.Zero) DestroyHandle();
    }
  }
}
