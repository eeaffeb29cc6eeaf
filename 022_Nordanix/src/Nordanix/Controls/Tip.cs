/*
 * A borderless, topmost form that shows a small text tip beside a control without taking
 * activation. Show sizes the window, records the target control and offset, optionally has a
 * LocationSniffer follow the control's top-level window, and then positions the tip. Positioning
 * turns the offset into screen coordinates, shifts it for TipAlignment and HotSpot, and clamps it
 * into the working area of the screen under the cursor. WndProc keeps the window from taking
 * activation or mouse input and hides it on a timer. Size comes from the measured text unless
 * GetSize handlers change it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Nordanix.Controls
{
  public class Tip : Form
  {
    // Windows XP (5.1) or later
    public static readonly bool SupportsShadows = Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1 || Environment.OSVersion.Version.Major > 5;

    /// <summary>
    /// Major version 5 or later; gates WS_EX_NOACTIVATE in CreateParams.
    /// </summary>
    private static readonly bool SupportsNoActivate = Environment.OSVersion.Version.Major >= 5;

    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_NOACTIVATE = 0x08000000;
    private const int CS_NOCLOSE = 0x0200;
    private const int CS_SAVEBITS = 0x0800;
    private const int CS_DROPSHADOW = 0x00020000;

    private const int WM_ACTIVATE = 0x0006;
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_NCCALCSIZE = 0x0083;
    private const int WM_NCHITTEST = 0x0084;
    private const int WM_NCACTIVATE = 0x0086;
    private const int WM_NCLBUTTONDOWN = 0x00A1;
    private const int WM_TIMER = 0x0113;

    private const int WA_INACTIVE = 0;
    private const int MA_NOACTIVATEANDEAT = 4;
    private const int HTTRANSPARENT = -1;
    private const int TIMER_HIDE = 1;

    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_SHOWWINDOW = 0x0040;

    private LocationSniffer _Sniffer;
    private Point _Offset;
    private Control _Control;

    private bool _CustomPaint;
    private ContentAlignment _Alignment = ContentAlignment.TopLeft;
    private bool _DropShadow = true;

    /// <summary>
    /// Set when a size calculation was skipped or a new window handle exists; OnBeforeShow checks
    /// it before the tip is shown.
    /// </summary>
    private bool NeedToUpdateSize = true;

    /// <summary>
    /// Disabled and not selectable, so the tip does not take focus from the window the user is
    /// working in.
    /// </summary>
    public Tip()
    {
        ControlBox = false;
        Text = null;
        TopLevel = true;
        BackColor = SystemColors.Info;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        Enabled = false;
        SetStyle(ControlStyles.Selectable, false);
    }

    /// <summary>
    /// Read when the handle is created, which is why DropShadow changes need RecreateHandle. Style
    /// is cleared to 0, topmost applies only when TopLevel, and the shadow class style is added
    /// only on XP or later.
    /// </summary>
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        cp.Style = 0;
        if ( TopLevel )
            cp.ExStyle = WS_EX_TOPMOST;
        else
            cp.ExStyle = 0;

        if ( SupportsNoActivate )
            cp.ExStyle |= WS_EX_NOACTIVATE;

        cp.ClassStyle = CS_SAVEBITS | CS_NOCLOSE;

        if ( DropShadow && SupportsShadows )
            cp.ClassStyle |= CS_DROPSHADOW;

        return cp;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && _Sniffer != null ) {
        _Sniffer.ControlToSniff = null;
        _Sniffer = null;
      }

      base.Dispose( disposing );
    }

    protected override void WndProc( ref Message m )
    {
      // In the designer every message goes to the default handling.
      if (DesignMode) { base.WndProc (ref m); return; }

      switch ( m.Msg ) {

        // let mouse input pass through this window
        case WM_NCHITTEST:
          m.Result = (IntPtr)HTTRANSPARENT;
          break;

        case WM_NCACTIVATE:
          // Answered without calling the base handler, so the default non-client activation
          // handling is skipped.
          m.Result = IntPtr.Zero;
          break;

        case WM_ACTIVATE:
          // The low bits of WParam are nonzero when the tip is being activated. LParam then holds
          // the window losing activation, which gets activation back, and the base handler never
          // sees the message.
          if ( ((int)m.WParam & 0xFF) != WA_INACTIVE ) {
            // restore last active window.
            NativeMethods.SetActiveWindow( m.LParam );
          } else {
            base.WndProc (ref m);
          }
          break;

        case WM_NCLBUTTONDOWN:
          // hide when clicked
          Hide();
          break;

        case WM_MOUSEACTIVATE:
          m.Result = new IntPtr(MA_NOACTIVATEANDEAT); // do not activate, discard the mouse message
          break;

        case WM_TIMER:
          // TIMER_HIDE is set by Hide(int); killing it after hiding makes the delay one-shot.
          // Other timer IDs go to the base handler.
          if ( (int)m.WParam == TIMER_HIDE ) {
            Hide();
            NativeMethods.KillTimer( Handle, TIMER_HIDE );
          } else {
            base.WndProc (ref m);
          }
          break;

        case WM_NCCALCSIZE:
          // Not passed on, so no non-client area is subtracted and the client area fills the whole
          // window rectangle.
          break;

        default:
          base.WndProc (ref m);
          break;
      }
    }

    /// <summary>
    /// Created on first use with no control to watch. The three handlers are attached only here,
    /// once; Dispose later clears the watched control.
    /// </summary>
    private LocationSniffer Sniffer {
      get {
        if ( _Sniffer == null ) {
          _Sniffer = new LocationSniffer(null);
          _Sniffer.Activated += new EventHandler(ControlActivated);
          _Sniffer.Deactivated += new EventHandler(ControlDeactivated);
          _Sniffer.LocationChanged += new EventHandler(ControlLocationChanged);
        }
        return _Sniffer;
      }
    }


    /// <summary>
    /// Re-shows the tip at the current position when the watched window is activated, if
    /// IsAllowedToReShow agrees.
    /// </summary>
    private void ControlActivated( object sender, EventArgs e )
    {
      if ( IsAllowedToReShow() ) {
        MoveToLocation( _Control );
        Visible = true;
      }
    }

    /// <summary>
    /// Hidden whenever the watched window loses activation.
    /// </summary>
    private void ControlDeactivated( object sender, EventArgs e )
    {
      Visible = false;
    }

    private void ControlLocationChanged( object sender, EventArgs e ) {
      if ( IsAllowedToReShow() )
        MoveToLocation( _Control );
    }

    private void MoveToLocation( Control c )
    {
      // Example with the default offset: a control 80 pixels wide at screen (100,200) gives
      // (180,200) before alignment.
      Point p = c.PointToScreen(_Offset);
      AdjustLocation( ref p );

      // The screen is chosen by cursor position, not by the control. The primary screen is used
      // when no screen's bounds contain the cursor.
      Screen primary = Screen.PrimaryScreen;
      // Go through the list of secondary monitors and figure out which monitor currently contains the mouse
      foreach ( Screen candidate in Screen.AllScreens ) {
        if ( candidate.Bounds.Contains(Cursor.Position) ) {
          primary = candidate;
          break;
        }
      }
      p.Offset( -HotSpot.X, -HotSpot.Y );
      // Clamping runs after the alignment and hot spot shifts, so the final rectangle is the one
      // kept on screen.
      ForceOnScreen( primary, ref p );
      // Moves and shows the window without resizing or activating it.
      NativeMethods.SetWindowPos( Handle, IntPtr.Zero, p.X, p.Y, 0, 0, SWP_NOSIZE | SWP_NOACTIVATE | SWP_SHOWWINDOW );
    }

    protected override void OnHandleCreated( EventArgs e ) {
      base.OnHandleCreated( e );
      NeedToUpdateSize = true;
    }

    /// <summary>
    /// While the tip is hidden and the call is not forced, the resize is deferred by setting the
    /// flag; OnBeforeShow forces it later.
    /// </summary>
    protected void UpdateSize( bool force ) {
      if ( !Visible && !force ) {
        NeedToUpdateSize = true;
        return;
      }
      Size = PerformGetSize();
    }

    protected virtual Point HotSpot {
      get {
        return Point.Empty;
      }
    }

    /// <summary>
    /// Measures Text with the typographic format and adds 4 pixels each way, leaving room for the
    /// border and the text origin at (2,1) used by OnPaint.
    /// </summary>
    protected override Size DefaultSize {
      get {
        using ( Graphics g = CreateGraphics() ) {
          Size s = Size.Round( g.MeasureString( Text, Font, new PointF(0,0), StringFormat.GenericTypographic ) );
          s.Width += 4; s.Height += 4;
          return s;
        }
      }
    }

    /// <summary>
    /// The default anchor is the control's top-right corner in its client coordinates.
    /// </summary>
    protected virtual Point OffsetForControl( Control c ) {
      return new Point( c.Width, 0 );
    }

    public event SizeEventHandler GetSize;


    /// <summary>
    /// Starts from DefaultSize and lets GetSize handlers replace it through the mutable
    /// SizeEventArgs.
    /// </summary>
    public Size PerformGetSize()
    {
      SizeEventArgs e = new SizeEventArgs(DefaultSize);
      OnGetSize(e);
      return e.Size;
    }

    protected virtual void ForceOnScreen( Screen screen, ref Point location )
    {
      // Each axis moves at most once, and the left or top test wins. Example: with a working-area
      // right edge of 1024, X 1000 and width 100, Right is 1100, so X becomes 924.
      Rectangle rc = new Rectangle(location, Size);
      if ( rc.Left < screen.WorkingArea.Left )
        location.X += screen.WorkingArea.Left - rc.Left;
      else if ( rc.Right > screen.WorkingArea.Right )
        location.X -= rc.Right - screen.WorkingArea.Right;

      if ( rc.Top < screen.WorkingArea.Top )
        location.Y += screen.WorkingArea.Top - rc.Top;
      else if ( rc.Bottom > screen.WorkingArea.Bottom )
        location.Y -= rc.Bottom - screen.WorkingArea.Bottom;
    }

    protected virtual void OnAlignmentChanged()
    {
    }

    /// <summary>
    /// Treats the location as the anchor point named by TipAlignment; TopLeft, the default, leaves
    /// it unchanged. Example: TopRight with Width 120 and X 300 gives X 180, so the tip's right
    /// edge sits on the anchor.
    /// </summary>
    protected virtual void AdjustLocation( ref Point location ) {
      switch ( _Alignment ) {
        case ContentAlignment.TopCenter:
          location.X -= Width/2;
          break;
        case ContentAlignment.TopRight:
          location.X -= Width;
          break;
        case ContentAlignment.MiddleLeft:
          location.Y -= Height/2;
          break;
        case ContentAlignment.MiddleCenter:
          location.X -= Width/2;
          location.Y -= Height/2;
          break;
        case ContentAlignment.MiddleRight:
          location.X -= Width;
          location.Y -= Height/2;
          break;
        case ContentAlignment.BottomLeft:
          location.Y -= Height;
          break;
        case ContentAlignment.BottomCenter:
          location.X -= Width/2;
          location.Y -= Height;
          break;
        case ContentAlignment.BottomRight:
          location.X -= Width;
          location.Y -= Height;
          break;
      }
    }


    /// <summary>
    /// Only a real change resizes; while the tip is hidden, the resize waits for the next Show.
    /// </summary>
    public override string Text {
      set {
        if ( value != Text ) {
          base.Text = value;
          UpdateSize( false );
        }
      }
    }

    [
      DefaultValue(false)
    ]
    public bool CustomPaint {
      get {
        return _CustomPaint;
      }
      set {
        _CustomPaint = value;
      }
    }

    public ContentAlignment TipAlignment {
      get {
        return _Alignment;
      }
      set {
        if ( value != _Alignment ) {
          _Alignment = value;
          OnAlignmentChanged();
        }
      }
    }

    public bool DropShadow {
      get {
        return _DropShadow;
      }
      // The class style is read only when the window is created, so an existing handle is
      // recreated. On systems without shadows the flag is only stored.
      set {
        if ( value != _DropShadow ) {
          _DropShadow = value;
          if ( SupportsShadows && IsHandleCreated ) {
            RecreateHandle();
          }
        }
      }
    }

    public void Show( Control c, bool trackLocation )
    {
      Show( c, trackLocation, OffsetForControl(c) );
    }

    /// <summary>
    /// The handle is created first because OnBeforeShow and MoveToLocation need it. Tracking
    /// follows the control's top-level window, not the control itself; when trackLocation is false,
    /// the sniffer's target is left as it was.
    /// </summary>
    public void Show( Control c, bool trackLocation, Point offset )
    {
      if ( !IsHandleCreated )
        CreateHandle();
      OnBeforeShow();
      _Control = c;
      if ( trackLocation )
        Sniffer.ControlToSniff = c.TopLevelControl;
      _Offset = offset;
      MoveToLocation( c );
      Visible = true;
    }





    /// <summary>
    /// Zero or a negative value hides at once; otherwise a window timer sends WM_TIMER after
    /// msTimeout milliseconds and WndProc hides the tip.
    /// </summary>
    public void Hide( int msTimeout ) {
      if ( msTimeout <= 0 ) {
        Hide();
      } else {
        NativeMethods.SetTimer( Handle, TIMER_HIDE, (uint)msTimeout, IntPtr.Zero );
      }
    }

    protected override void OnPaint( PaintEventArgs e )
    {
      // Default drawing is a border just inside the client rectangle plus Text at (2,1) in
      // ForeColor. With CustomPaint, the base method raises Paint so the owner can draw.
      if ( !CustomPaint ) {
        PaintEventArgs ex = e;
        ex.Graphics.DrawRectangle( SystemPens.InfoText, 0, 0, Width-1,Height-1);
        using ( Brush textBrush = new SolidBrush(ForeColor) )
          ex.Graphics.DrawString( Text, this.Font, textBrush, 2, 1, StringFormat.GenericTypographic );
      } else {
        base.OnPaint( e );
      }
    }

    protected virtual void OnGetSize( SizeEventArgs e )
    {
      if ( GetSize != null )
        GetSize( this, e );
    }

    // called just before the tip is shown
    protected virtual void OnBeforeShow()
    {
      if ( NeedToUpdateSize )
        UpdateSize( true );
    }

    /// <summary>
    /// Subclass hook checked when the watched window is activated or moves; returning false leaves
    /// the tip hidden or where it was.
    /// </summary>
    protected virtual bool IsAllowedToReShow()
    {
      return true;
    }

  }

  /// <summary>
  /// Carries the proposed size to GetSize handlers, which may overwrite it.
  /// </summary>
  public class SizeEventArgs : EventArgs
  {
    private Size _Size;
    public Size Size {
      get {
        return _Size;
      }
      set {
        _Size = value;
      }
    }

    public SizeEventArgs( Size defaultSize ) : base()
    {
      _Size = defaultSize;
    }
  }
}
