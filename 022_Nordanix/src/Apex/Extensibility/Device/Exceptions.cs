using System;
using System.Diagnostics;

namespace Apex.Extensibility.Device
{
  /// <summary>
  /// Represents the base class of all the exceptions from the instrument.
  /// </summary>
  public class ADIException : ApplicationException
  {
    private int _adicode;
    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="message">Exception message.</param>
    /// <param name="adiCode">Exception ADI code.</param>
    public ADIException(string message, int adiCode)
      : base(message)
    {
      _adicode = adiCode;
    }
    /// <summary>
    /// Gets the ADI code number.
    /// </summary>
    public int ADICode { get { return _adicode; } }
  }

  /// <summary>
  /// Error with communication underlying components.
  /// </summary>
  public class CommunicationException : ADIException
  {
    /// <summary>
    /// Error with communication underlying components.
    /// </summary>
    public CommunicationException(string message, int adiCode)
      : base(message, adiCode) { }
  }


  /// <summary>
  /// Instrument error.
  /// </summary>
  public class DeviceException : ADIException
  {
    private string _addInfo;
    private string _devCode;

    /// <summary>
    /// Device error.
    /// </summary>
    public DeviceException(string message, string addInfo, string devCode = "", int adiCode = 0)
      : base(message, adiCode)
    {
      _addInfo = TranslateAdditionalInfoText(addInfo);
      _devCode = devCode;
      // Tracing failures are swallowed so building the exception never throws from logging.
      try
      {
        Trace.WriteLine(string.Format("{0} - Code: {1}, Info: {2}", message, _devCode, _addInfo));
      }
      catch { }
    }

    /// <summary>
    /// Translates the specific device dependent text into more general expression.
    /// </summary>
    /// <returns>Translated text</returns>
    private string TranslateAdditionalInfoText(string msg)
    {
      string mess = msg;

      // Only messages containing the word "Hight" are rewritten, replacing the height labels with
      // lines starting on a new line.
      if (mess.Contains("Hight"))
      {
        mess = msg.Replace("Meas PlateHeight", "\r\n- Detected microplate height");
        mess = mess.Replace("Set PlateHight", "\r\n- Defined microplate height");
      }

      return mess;
    }


    /// <summary>
    /// Gets aditional information from exception.
    /// </summary>
    public string ExtInfo
    {
      get { return _addInfo; }
    }
    /// <summary>
    /// Gets ID of device causing this error.
    /// </summary>
    public string DeviceCode
    {
      get { return _devCode; }
    }

  }

  /// <summary>
  /// Exception for configuration setting problems.
  /// </summary>
  public class InstrumentConfigurationException : Exception
  {
    ConfigurationProblems prbls;
    string config;
    /// <summary>
    /// Exception for configuration setting problems.
    /// </summary>
    public InstrumentConfigurationException(ConfigurationProblems problems, string newConfiguration, string message)
      : base(message)
    {
      prbls = problems;
      config = newConfiguration;
    }

    /// <summary>
    /// Gets the reason for configuration exception.
    /// </summary>
    public ConfigurationProblems Reason { get { return prbls; } }
    /// <summary>
    /// Gets an identification string of the requested configuration.
    /// </summary>
    public string NewConfiguration { get { return config; } }
  }
}
