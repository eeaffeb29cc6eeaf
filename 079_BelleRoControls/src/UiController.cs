#region
using System;
using System.Diagnostics.CodeAnalysis;

using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.StatusOutput;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

#endregion

namespace BelleRo.Controls
{
  /// <summary>
  ///   Base class of controllers that source parameters from the application layout.
  /// </summary>
  /// 
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class UIController : ParameterSuite
  {
    // When there is no need to specify a view location as to use the default value use this value.
    public const string ViewLocationNotSpecified = "";

    private string _title;

    /// <summary>
    ///   Create a user-visible controller.
    /// </summary>
    /// 
    /// <param name="id">Unique identifier for this suite</param>
    /// <param name="title">User-visible display name for the parameter</param>
    /// <param name="description">
    ///   Detailed user-visible description of this parameter
    /// </param>
    /// 
    public UIController(string id, string title, string description)
      : base(id)
    {
      Title = title;
      Description = description;
      IsEnabled = ValueParameter<bool>.Create(this, "enabled", "enabled", "enabled", true);
    }

    /// <summary>
    ///   Whether the controller is enabled.
    /// </summary>
    public ValueParameter<bool> IsEnabled { get; protected set; }

    public string Title
    {
      get
      {
        return _title;
      }
      protected set
      {
        _title = value;
        RaisePropertyChangedEvent("Title");        
      }
    }

    public string Description
    {
      get;
      private set;
    }

    protected static void ProvideFeedback(string message)
    {
      QueryUser.DisplayOkDialog(message);
    }

    /// <summary>
    ///   Hook to invoke to request a controller creation.
    /// </summary>
    public static event EventHandler<CreateControllerArgsEventArgs> RequestCreateControllerEvent;

    /// <summary>
    ///   Creates a controller.
    /// </summary>
    public static void RequestCreateController(string controllerName)
    {
      var args = new CreateControllerArgsEventArgs(controllerName);
      // Raising the event with no subscriber throws NullReferenceException, so a handler must be
      // attached before any controller is requested.
      RequestCreateControllerEvent(null, args);
    }

    #region Controller view locations
    /// <summary>
    ///   Loads controller view locations and keeps them up to date for saving.
    /// </summary>
    public static void LoadAndTrackViewLocations()
    {
      // The collection must exist before it is handed to storage, which loads saved locations into
      // it and tracks changes for saving.
      _InitializeViewLocationIfNeeded();
      UemStorage.LoadAndTrackConfiguration(s_controllerViewLocations, true);
    }

    private static void _InitializeViewLocationIfNeeded()
    {
      if (s_controllerViewLocations == null)
      {
        s_controllerViewLocations = CollectionParameter<ControllerViewLocation>.Create(null, "s_controllerViewLocations",
          string.Empty, string.Empty);
      }
    }

    /// <summary>
    ///   Sets the pane to use as the view location for a controller with a given id.
    /// </summary>
    public static void SetControllerViewLocation(string controllerId, string paneName)
    {
      _InitializeViewLocationIfNeeded();
      // Unknown controller ids get a new entry so the pane name can be stored and persisted.
      if (!s_controllerViewLocations.ContainsId(controllerId))
      {
        s_controllerViewLocations.Add(new ControllerViewLocation(controllerId));
      }
      s_controllerViewLocations[controllerId].PaneName.SetValue(paneName);
    }

    public string GetControllerViewLocation(string controllerId)
    {
      // A null collection means locations were never loaded or set, which is treated the same as
      // an unknown id.
      if (s_controllerViewLocations != null && s_controllerViewLocations.ContainsId(controllerId))
      {
        return s_controllerViewLocations[controllerId].PaneName.GetValue();
      }

      return ViewLocationNotSpecified;
    }

    // Collection of ControllerViewLocations.
    private static CollectionParameter<ControllerViewLocation> s_controllerViewLocations;
    #endregion
  }

  /// <summary>
  ///   Holds the name of a pane to use as the view location for a controller.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class ControllerViewLocation : ParameterSuite
  {
    /// <summary>
    ///   The pane to show the view in.
    /// </summary>
    public ValueParameter<string> PaneName { get; private set; }

    /// <summary>
    ///   Creates a view location with an already-set controller id.
    /// </summary>
    public ControllerViewLocation(string controllerId)
      : base(controllerId)
    {
      _Initialize();
    }

    private void _Initialize()
    {
      PaneName = ValueParameter<string>.Create(this, "PaneName", string.Empty, string.Empty,
        UIController.ViewLocationNotSpecified);
      // Only the pane name is marked persistent, so it is what storage saves for each controller.
      PaneName.SetIsPersistent(true);
    }

    /// <summary>
    ///   Creates a view location with a newly generated controller id.
    /// </summary>
    public ControllerViewLocation()
      : base(Guid.NewGuid().ToString())
    {
      _Initialize();
    }
  }

  #region RequestCreateControllerEvent support
  public class CreateControllerArgsEventArgs : EventArgs
  {
    public CreateControllerArgsEventArgs(string controllerName)
    {
      ControllerName = controllerName;
    }

    public string ControllerName { get; private set; }
  }
  #endregion

  /// <summary>
  ///   Common behavior for defining UI controllers
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class UIViewController : UIController
  {
    protected UIViewController(string id, string title, string description) : base(id, title, description)
    {
    }

    protected bool IsClosed { get; private set; }

    public void Close()
    {
      Close(false);
    }

    public void Close(bool closingAllControllers)
    {
      // The flag guards against re-entry when closing handlers call Close again during
      // InternalClose.
      if (_handlingClose)
      {
        return;
      }

      // A second close is logged and ignored so closing events and OnClose run once per
      // controller.
      if (IsClosed)
      {
        s_log.Error("Close() was called for an already closed UiViewController");
        return;
      }

      _handlingClose = true;
      // The close work is run through AppContext.Invoke, and the flag is cleared only after that
      // call returns.
      AppContext.Invoke(new Action(() => InternalClose(closingAllControllers)));
      _handlingClose = false;
    }

    protected virtual void InternalClose(bool closingAllControllers)
    {
      // Listeners are told the controller is closing before OnClose runs; IsClosed is set last, so
      // a throwing OnClose leaves the controller open.
      var closeParams = new ControllerClosingParameters(this, closingAllControllers);
      GlobalEvents.PublishUI<ControllerClosing, ControllerClosingParameters>(closeParams);

      OnClose();
      IsClosed = true;
    }

    protected virtual void OnClose()
    {
    }

    public void Activate()
    {
      // The flag stops activation handlers that call Activate again from publishing recursively.
      if (!_handlingActivate)
      {
        _handlingActivate = true;
        GlobalEvents.PublishUI<ControllerActivated, object>(this);
        _handlingActivate = false;
      }
    }

    #region Data members
    private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(UIViewController));

    private bool _handlingActivate;

    private bool _handlingClose;
    #endregion
  }
}
