/*
 * Holds one instrument command (one or more command strings) and the rule for when it is finished:
 * a fixed number of expected replies or an end-criterion string, plus a timeout in seconds. A
 * sender passes each reply to AddResponse, which stores it, turns error replies into a
 * DeviceException through the shared static ErrorMsgHandler and calls the optional per-command
 * handler. IsDone and Response then report completion and the joined reply text. Start must be
 * called before TimeOuted, because the timeout is measured from the time Start records.
 */
using Apex.Device.Communication;
using Apex.Extensibility.Device;
using System;
using System.Text;

namespace Apex.Device
{
  public class InstrCmd
  {

    /// <summary>
    /// Set only by Start; until then it holds DateTime.MinValue, so TimeOuted would see a huge
    /// elapsed time and throw.
    /// </summary>
    private DateTime _startTime;

    /// <summary>
    /// Shared by every command; turns a reply that begins with '-' into a DeviceException. When
    /// null, such replies are stored like any other and never mark an error.
    /// </summary>
    public static InstrErrorMsgHandler ErrorMsgHandler;    

    private InstrCmd(string[] commands, int respNr, int timeOut, string endCrit,
                     CmdResponseEventHandler eventHandler)
    {      
      _cmds = commands;
      _respNr = respNr;
      _timeOut = timeOut;
      _endCrit = endCrit;
      _eventHandler = eventHandler;
      // The buffer always has at least one slot, so the end-criterion constructors (respNr 0) can
      // still keep the first reply.
      if (respNr > 0)
        _arResp = new string[respNr];
      else
        _arResp = new string[1];
      _curResp = 0;
      _nextCmdDelay = 1;
      _detect = false;
      _err = null;
    }

    public InstrCmd(string[] commands, string endsWith, int timeOut, CmdResponseEventHandler eventHandler)
      : this(commands, 0, timeOut, endsWith, eventHandler)
    {
    }

    public InstrCmd(string[] commands, int respNr, int timeOut, CmdResponseEventHandler eventHandler)
      : this(commands, respNr, timeOut, "", eventHandler)
    {
    }

    public InstrCmd(string command, string endsWith, int timeOut, CmdResponseEventHandler eventHandler)
      : this(new string[] {command}, 0, timeOut, endsWith, eventHandler)
    {
    }

    public InstrCmd(string command, int respNr, int timeOut, CmdResponseEventHandler eventHandler)
      : this(new string[] {command}, respNr, timeOut, "", eventHandler)
    {
    }

    public InstrCmd(string command, int respNr, int timeOut)
      : this(new string[] {command}, respNr, timeOut, "", null)
    {
    }

    public InstrCmd(string[] commands, int respNr, int timeOut, CmdResponseEventHandler eventHandler, bool detection)
      : this(commands, respNr, timeOut, "", eventHandler)
    {
      _detect = detection;
    }

    /// <summary>
    /// Adds the given response
    /// send event response to listener if exists
    /// </summary>
    /// <param name="strResp">response</param>
    public void AddResponse(string strResp)
    {
      // The trimmed reply must be non-empty before its first character is read; e.g. "- time out"
      // yields an error, "+ 12" does not.
      if (strResp.Trim().Length > 0 && strResp.Trim()[0] == '-' && ErrorMsgHandler != null)
        _err = ErrorMsgHandler(strResp);
      lock (this)
      {
        // Replies beyond the buffer size are dropped, but the event handler below is still called
        // for them.
        if (_arResp != null && _arResp.Length > _curResp)
          _arResp[_curResp++] = strResp;
      }
      if (_eventHandler != null)
        _eventHandler(new CmdResponseEventArgs(strResp, _curResp, _err));
    }

    /// <summary>
    /// Checks if the command is done
    /// </summary>
    /// <returns>yes/no</returns>
    public bool IsDone()
    {
      lock (this)
      {
        // An error ends the command early, even if fewer replies than expected have arrived.
        return _curResp == _respNr || _err != null;
      }
    }


    public string[] Commands
    {
      get { return _cmds; }
    }

    public int RespNr
    {
      get { return _respNr; }
    }

    public int TimeOut
    {
      get { return _timeOut; }
    }

    public string EndsWith
    {
      get { return _endCrit; }
    }

    public CmdResponseEventHandler EventHandler
    {
      get { return _eventHandler; }
    }

    public string Response
    {
      get
      {
        StringBuilder strb = new StringBuilder();
        // Unfilled slots are null and add nothing, so a partly answered command yields only the
        // replies received so far.
        foreach (string s in _arResp)
          strb.Append(s);
        return strb.ToString();
      }
    }    

    public int NextCmdDelay
    {
      get { return _nextCmdDelay; }
      set { _nextCmdDelay = value; }
    }

    public bool Detection
    {
      get { return _detect; }
    }

    public DeviceException Error
    {
      get { return _err; }
    }

    public object Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public void Start()
    {
      _startTime = DateTime.Now;
    }

    public DateTime EarliestTimeToStart
    {
      get; set; }

    /// <summary>
    /// Calculated time needed to run the method.
    /// </summary>
    public double EstimatedTime
    {
      get; set; }

    public void TimeOuted()
    {
      // Fractional elapsed seconds are compared with the whole-second timeout; with timeOut 14, an
      // elapsed 14.2 s throws.
      if (DateTime.Now.Subtract(_startTime).TotalSeconds > _timeOut)
      {
        throw new DeviceException("Time out", "", "", 0);
      }
    }

    private string[] _cmds;
    private int _respNr;
    private int _timeOut;
    private string _endCrit;
    private string[] _arResp;
    private int _curResp;
    private int _nextCmdDelay;
    private CmdResponseEventHandler _eventHandler;    
    private bool _detect;
    private DeviceException _err;
    private object _tag;
  }
}
