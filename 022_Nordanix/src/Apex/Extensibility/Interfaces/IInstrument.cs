using System;
using System.Windows.Forms;
using Apex.Extensibility.Layouts;
using Nordanix.Analysis;
using Nordanix.Controls;


namespace Apex.Extensibility.Interfaces
{
  /// <summary>
  /// Provides status information about an IInstrument.
  /// </summary>
  public class InstrumentStatusArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the InstrumentStatusArgs class, 
    /// indicating that instr is connected.
    /// </summary>
    /// <param name="instr">The instrument whose connection status has been updated.</param>
    /// <param name="connectionStatus">The connection status</param>
    public InstrumentStatusArgs(IInstrument instr, ConnectionStatus connectionStatus)
    {
      Instrument = instr;
      Status = connectionStatus;
    }

    /// <summary>
    /// Gets the instrument object of which status has been updated.
    /// </summary>
    public IInstrument Instrument { get; private set; }
    /// <summary>
    /// Gets the new connection status
    /// </summary>
    public ConnectionStatus Status { get; private set; }
  }

  /// <summary>
  /// Provides the current status of the method run.
  /// </summary>
  public class RunMethodEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the RunMethodEventArgs class.
    /// </summary>
    /// <param name="eventNr">The current method event number.</param>
    /// <param name="error">true if event indicates an error, otherwise false.</param>
    public RunMethodEventArgs(int eventNr, bool error)
    {
      _eventNr = eventNr;
      _err = error;
      // This form carries no position: cycles, rows, columns and points are all 0.
      _cycleStart = _cycleEnd = 0;
      _rowStart = _rowEnd = 0;
      _columnStart = _columnEnd = 0;
      _xPts = _yPts = 0;
    }

    /// <summary>
    /// Initializes a new instance of the RunMethodEventArgs class.
    /// </summary>
    /// <param name="eventNr">The current method event number.</param>
    /// <param name="error">true if event indicates an error, otherwise false.</param>
    /// <param name="cycle">The cylce of the event.</param>
    /// <param name="row">The current row of event occurence.</param>
    /// <param name="column">The current column of event occurence.</param>
    public RunMethodEventArgs(int eventNr, bool error, int cycle, int row, int column)
    {
      _eventNr = eventNr;
      _err = error;
      // A single-position event sets start and end to the same values, with no point counts.
      _cycleStart = _cycleEnd = cycle;
      _rowStart = _rowEnd = row;
      _columnStart = _columnEnd = column;
      _xPts = _yPts = 0;
    }

    /// <summary>
    /// Initializes a new instance of the RunMethodEventArgs class.
    /// </summary>
    /// <param name="eventNr">The current method event number.</param>
    /// <param name="error">true if event indicates an error, otherwise false.</param>
    /// <param name="cycleStart">The start cycle of event.</param>
    /// <param name="cycleEnd">The end cycle of event.</param>
    /// <param name="rowStart">The start row of the event.</param>
    /// <param name="rowEnd">The end row of the event.</param>
    /// <param name="columnStart">The start column of the event.</param>
    /// <param name="columnEnd">The end column of the event.</param>
    /// <param name="xPoints">Amount of x points in the event.</param>
    /// <param name="yPoints">Amount of y points in the event.</param>
    /// <param name="showOneSerie">If other series data should be shown in the subwindow.</param>
    public RunMethodEventArgs(int eventNr, bool error,int cycleStart, int cycleEnd,
      int rowStart, int rowEnd, int columnStart, int columnEnd, int xPoints, int yPoints, bool showOneSerie)
    {
      _eventNr = eventNr;
      _err = error;
      _cycleStart = cycleStart;
      _cycleEnd = cycleEnd;
      _rowStart = rowStart;
      _rowEnd = rowEnd;
      _columnStart = columnStart;
      _columnEnd = columnEnd;
      _xPts = xPoints;
      _yPts = yPoints;
      // Only this constructor sets OneSerie; the others leave it false.
      _oneSerie = showOneSerie;
    }

    private readonly int _eventNr;
    private readonly bool _err;
    private readonly int _cycleStart;
    private readonly int _cycleEnd;
    private readonly int _rowStart;
    private readonly int _rowEnd;
    private readonly int _columnStart;
    private readonly int _columnEnd;
    private readonly int _xPts;
    private readonly int _yPts;
    private readonly bool _oneSerie;

    /// <summary>
    /// Gets the current event id.
    /// </summary>
    public int EventNr { get { return _eventNr; } }
    /// <summary>
    /// Returns if event was an error.
    /// </summary>
    public bool Error { get { return _err; } }
    /// <summary>
    /// Gets the first cycle of event.
    /// </summary>
    public int StartCycle { get { return _cycleStart; } }
    /// <summary>
    /// Gets the last cycle of event.
    /// </summary>
    public int EndCycle { get { return _cycleEnd; } }
    /// <summary>
    /// Gets the first row of event.
    /// </summary>
    public int StartRow { get { return _rowStart; } }
    /// <summary>
    /// Gets the last row of event.
    /// </summary>
    public int EndRow { get { return _rowEnd; } }
    /// <summary>
    /// Gets the first column of event.
    /// </summary>
    public int StartColumn { get { return _columnStart; } }
    /// <summary>
    /// Gets the last column of event.
    /// </summary>
    public int EndColumn { get { return _columnEnd; } }
    /// <summary>
    /// Gets amount of x point in event.
    /// </summary>
    public int XPoints { get { return _xPts; } }
    /// <summary>
    /// Gets amount of y points in event.
    /// </summary>
    public int YPoints { get { return _yPts; } }
    /// <summary>
    /// Gets if other serie data should be shown in the subwindow(if exists).
    /// </summary>
    public bool OneSerie { get { return _oneSerie; } }
  }

  /// <summary>
  /// Provides information about an error causing the method run to abort.
  /// </summary>
  public class RunMethodErrorEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the RunMethodErrorEventArgs class.
    /// </summary>
    /// <param name="error">Error causing method abort.</param>
    public RunMethodErrorEventArgs(Exception error)
    {
      Error = error;
    }

    /// <summary>
    /// Gets an Exception containing the error details.
    /// </summary>
    public Exception Error { get; protected set; }
  }

  /// <summary>
  /// Provides status information about an IMethod.
  /// </summary>
  public class MethodPendingEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the MethodPendingStatusArgs class.
    /// </summary>
    /// <param name="reason">The reason why method is paused.</param>
    /// <param name="info">Object that carries additional information about this event. Can be null.</param>
    /// <param name="meth">The method that initiated the pause.</param>
    public MethodPendingEventArgs(MethodPendingReason reason, object info, IMethod meth)
    {
      _reason = reason;
      _info = info;
      _meth = meth;
    }
    private readonly MethodPendingReason _reason;
    private object _info;
    /// <summary>
    /// Starts false; the handler sets it to request resuming after the pause.
    /// </summary>
    private bool _resum;
    private readonly IMethod _meth;
    /// <summary>
    /// Gets the reason why method is paused.
    /// </summary>
    public MethodPendingReason Reason
    {
      get { return _reason; }
    }
    /// <summary>
    /// Gets and sets additional information about the method pause event.
    /// </summary>
    public object Info
    {
      get { return _info; }
      set { _info = value; }
    }
    /// <summary>
    /// Gets or sets if the method should resume after method pause event on the client.
    /// </summary>
    public bool Resuming
    {
      get { return _resum; }
      set { _resum = value; }
    }
    /// <summary>
    /// Gets the method that initated pause.
    /// </summary>
    public IMethod Method
    {
      get { return _meth; }
    }
  }

}
