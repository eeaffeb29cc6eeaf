/*
 * Component that, at run time, releases what Windows Forms controls still hold when the root
 * control's window goes away. After EndInit it subscribes to the root control's HandleDestroyed
 * event and then walks every child control. Up-down controls are unhooked from
 * SystemEvents.UserPreferenceChanged, and rich text boxes have their private OLE callback object
 * released and cleared, both through reflection. Dispose walks the children again and arranges the
 * same rich text cleanup for each rich text box for when its own handle is destroyed. In the
 * designer the root control is taken from the designer host.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using Utilities;

namespace Nordanix.Controls
{

  /// <summary>
  /// This class performs fixes and cleanups for problems in the .NET 1.1 framework
  /// </summary>
  public class FrameworkBugFixer : System.ComponentModel.Component, ISupportInitialize
  {
    ///<summary>required designer member</summary>
    private System.ComponentModel.Container components;
    private Control _RootControl;

    /// <summary>
    /// Constructs a new FrameworkBugFixer with the specified Container.
    /// </summary>
    public FrameworkBugFixer( IContainer container )
    {
      // Registering with the container means the container disposes this component along with it,
      // which runs the child walk in Dispose.
      container.Add( this );
      InitializeComponent();
    }

    public FrameworkBugFixer()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    [
      Browsable(false)
    ]
    public Control RootControl {
      get {
        return _RootControl;
      }
      // Hooks move only when the value really changes: the old root is unhooked before the new one
      // is hooked, and null on either side is skipped.
      set {
        if ( _RootControl != value ) {
          if ( _RootControl != null )
            UnhookEvents();
          _RootControl = value;
          if ( _RootControl != null )
            HookEvents();
        }
      }
    }





    private void HookEvents()
    {
    }

    private void UnhookEvents()
    {
    }

    /// <summary>
    /// In the designer the root is the host's root component, written to the field directly, so the
    /// hook methods are not run.
    /// </summary>
    public override ISite Site {
      set {
        base.Site = value;
        if ( DesignMode ) {
          IDesignerHost host = (IDesignerHost)GetService( typeof(IDesignerHost) );
          if ( host != null )
            _RootControl = host.RootComponent as Control;
        }
      }
    }


    #region ISupportInitialize Members


    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit()
    {
      // The per-component pass runs only outside the designer.
      if ( !DesignMode && Container.Components != null ) {
        foreach ( Component c in Container.Components ) {
          FixComponentInEndInit( c );
        }
      }
      // monitor for child control coming out of scope
      RootControl.HandleDestroyed += new EventHandler(RootControl_HandleDestroyed);
    }
    #endregion

    protected override void Dispose( bool disposing )
    {
      if( disposing ) {
        // Each child RichTextBox gets a HandleDestroyed handler here, so its callback object is
        // released when its window is destroyed later rather than at this moment.
        ControlUtils.VisitAllChildren( RootControl, new VisitControlHandler( CleanupControl ) );
      }
      base.Dispose( disposing );
    }


    public static void FixComponentInEndInit( Component component ) {
    }


    public static void CleanupControl( Control control ) {
      if ( control is RichTextBox )
        PrepareCleanupRichTextBox( control as RichTextBox );
    }

    private static void CleanupDuringHandleDestroyed( Control control ) {
      if ( control is UpDownBase ) {
        CleanupUpDown( control as UpDownBase );
      } else if ( control is RichTextBox ) {
        CleanupRichTextBox( control as RichTextBox );
      }

    }

    /// <summary>
    /// Resolved once when the type is initialized; when the method is absent, CleanupUpDown does
    /// nothing.
    /// </summary>
    static bool UpDownHasHandler = typeof(UpDownBase).GetMethod( "UserPreferenceChanged", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ) != null;

    [Obsolete("The image list doesn't need to be fixed in version 1.1 of the framework.")]
    public static void FixImageList( ImageList imageList )
    {
    }

    public static void CleanupUpDown( UpDownBase ctrl ) {
      if ( UpDownHasHandler ) {
        // A delegate built from the same instance and method compares equal to the one the control
        // registered, so removing it detaches the control from the static SystemEvents event,
        // which would otherwise keep the control reachable.
        Microsoft.Win32.UserPreferenceChangedEventHandler handler =
          (Microsoft.Win32.UserPreferenceChangedEventHandler) Delegate.CreateDelegate( typeof(Microsoft.Win32.UserPreferenceChangedEventHandler), ctrl, "UserPreferenceChanged" );
        Microsoft.Win32.SystemEvents.UserPreferenceChanged -= handler;
      }
    }

    /// <summary>
    /// Null when the private field does not exist, which turns the rich text cleanup into a no-op.
    /// </summary>
    static FieldInfo RichText_CallbackField = typeof(RichTextBox).GetField( "oleCallback", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );

    private static void PrepareCleanupRichTextBox( RichTextBox box ) {
      box.HandleDestroyed += new EventHandler(DoRichEditCleanup);
    }

    private static void DoRichEditCleanup( object sender, EventArgs e) {
      CleanupRichTextBox( sender as RichTextBox );
    }

    public static void CleanupRichTextBox( RichTextBox box ) {
      try {
        if ( RichText_CallbackField != null ) {
          object v = RichText_CallbackField.GetValue(box);
          if ( v != null ) {
            // GetIUnknownForObject adds one reference, and each Release returns the remaining
            // count. The loop releases at most ten times and stops at zero: a count of 3 after the
            // extra reference ends after three calls (2, 1, 0).
            IntPtr p = Marshal.GetIUnknownForObject( v );
            for ( int count = 10; count > 0; count-- ) {
              int refCount = Marshal.Release( p );
              if ( refCount <= 0 )
                break;
            }
          }
          // The field is cleared even when it already held null. Any exception from reflection or
          // COM is swallowed, so this cleanup does not throw during handle destruction or
          // disposal.
          RichText_CallbackField.SetValue( box, null );
        }
      } catch {
      }
    }

    private void RootControl_HandleDestroyed(object sender, System.EventArgs e)
    {
      // Runs the handle-destroy cleanup on every child of the root.
      ControlUtils.VisitAllChildren( RootControl, new VisitControlHandler( CleanupDuringHandleDestroyed ));
    }



  }





}
