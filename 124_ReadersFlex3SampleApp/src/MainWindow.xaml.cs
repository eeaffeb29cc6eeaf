/*
 * Runs a plate reader from a WPF window and shows its output as text. The constructor creates the
 * model and its settings and subscribes to DataReady and ReadCompleted. The start/stop button
 * picks simulated mode or a matching COM port, pushes the settings and sends StartRead. Each
 * DataReady event is turned into one text block, either one column per data set for flex reads or
 * the whole read area, and appended to a small rolling buffer that the view model displays.
 * Settings can be replaced from two dialogs or from a converted file, and each replacement
 * refreshes the summary tree. Closing is refused while a read runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;//For the file dialog

using GALRARIX.DeviceInterface;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using LegacyDataFileConverter;
using SoftMaxPro.Readers;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReadersFlex3;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;


namespace ReadersFlex3SampleApp
{
  public partial class MainWindow : IDisposable, INotifyPropertyChanged
  {
    /// <summary>
    /// Assigned as DataContext. The buffer text, the latest line and the button label reach the UI
    /// only through this object.
    /// </summary>
    private ReadersFlex3SampleAppViewModel mViewModel;
    #region Private Variables
    /// <summary>
    /// Once the append counter passes this value, the buffer is cleared before the next line is
    /// added, which keeps the text box short during long reads.
    /// </summary>
    private const int _mMaxLinesInBuffer = 10;
    private int _mLinesInBuffer = 0;
    /// <summary>
    /// Set by either formatter when any data set fails its checksum. Cleared only in StartReadData
    /// and reported by the ReadCompleted handler.
    /// </summary>
    private bool _mChecksumFail = false;
    /// <summary>
    /// Column offset from the starting well in flex reads. It is incremented each time the data set
    /// index goes down, because that marks the start of the next column's time series.
    /// </summary>
    private int mRelativeColumn = 0;
    /// <summary>
    /// Starts at -1 so that the first data set, index 0, is never taken as a drop.
    /// </summary>
    private int _mLastDataSetIndex = -1;

    /// <summary>
    /// The port the model is currently initialized on. Empty means no port, or simulated mode.
    /// mComPortString holds the result of the latest search.
    /// </summary>
    private string mCurrentComPortString = "";
    private bool mComPortFound = false;
    private string    mComPortString = string.Empty;

    private Flex3Model _mModel;
    private Flex3Settings _mSettings;
    private StringBuilder mReadDataBuilder = new StringBuilder();

    /// <summary>
    /// Serializes the start/stop decision so that one press either stops a running read or starts a
    /// new one.
    /// </summary>
    private object mLocker = new object();
    private bool mReadStarted = false;
    private bool disposed = false;
    #endregion

    #region Constructor, Destructor
    public MainWindow()
    {
      InitializeComponent();
      // Runs before mViewModel is assigned. It only creates the model and settings and wires the
      // handlers, and it appends no text.
      InitializeReader();

      mViewModel = 
        new ReadersFlex3SampleAppViewModel { DataReceived = "Read data will appear here..." };
      DataContext = mViewModel;
    }

    /// <summary>
    /// Returns an already loaded assembly whose full name matches, ignoring case. Otherwise it
    /// searches every subfolder of the directory three levels above the entry assembly's file for
    /// "&lt;simple name&gt;.dll". It loads the first file that exists, or returns null if there is
    /// none.
    /// </summary>
    System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      var assemblyFound = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(asm => string.Equals(asm.FullName,
        args.Name, StringComparison.OrdinalIgnoreCase));
      if (assemblyFound != null)
      {
        return assemblyFound;
      }

      var assemblyName = new System.Reflection.AssemblyName(args.Name);
      System.Reflection.Assembly assemblyToBeResolved = null;
      var dirInfo = new System.IO.DirectoryInfo[]
      {
        System.IO.Directory.GetParent(System.IO.Directory.GetParent(
          System.IO.Directory.GetParent(
            System.Reflection.Assembly.GetEntryAssembly().Location).FullName).FullName)
      };

      System.IO.FileInfo[] fileArray;
      foreach (var info in dirInfo)
      {

        fileArray = info.GetFiles(assemblyName.Name + ".dll", System.IO.SearchOption.AllDirectories);
        foreach (var f in fileArray)
        {
          assemblyToBeResolved = f.Exists ? System.Reflection.Assembly.LoadFrom(f.FullName) : null;

          if (assemblyToBeResolved != null)
          {
            return assemblyToBeResolved;
          }
        }
      }

      return assemblyToBeResolved;
    }
   
    private void InitializeReader()
    {
      _mModel = new Flex3Model();
      _mSettings = new Flex3Settings();
      // Fills the summary tree with the default settings. It returns early if the control or the
      // settings are null.
      OnSettingsUpdated();

      _mModel.DataReady    += _mModel_DataReady;
      _mModel.ReadCompleted += _mModel_ReadCompleted;
    }
    #endregion

    #region Event Handlers
    private void Button_Settings(object sender, RoutedEventArgs e)
    {
      EditSettings();
    }

    private void Button_OpenFile(object sender, RoutedEventArgs e)
    {
      Open5XFile();
    }

    private void Button_StartRead(object sender, RoutedEventArgs e)
    {
      StartOrStopReadData();
    }

    private void _mModel_DataReady(object sender, DataReadyEventArgs e)
    {
      AppendAndUpdateDataReceived(GetReadData(e));
    }

    private void _mModel_ReadCompleted(object sender, EventArgs e)
    {
      AppendAndUpdateDataReceived("Read completed...");
      AppendAndUpdateDataReceived("Checksum Results : " + (_mChecksumFail ? "Fail" : "Pass"));
      ReadStarted = false;
      // After every completed read, the model is sent a SendCustom command with no argument.
      _mModel.ExecuteCommand(DeviceCommand.SendCustom, null);  
    } 
    #endregion

    #region User Actions To Read Data
    private void StartOrStopReadData()
    {
      // These counters are reset on both start and stop, so a new read begins at relative column 0
      // with an empty line count.
      _mLastDataSetIndex = -1;
      mRelativeColumn = 0;
      _mLinesInBuffer = 0;

      lock (mLocker)
      {
        if (ReadStarted)
        {
          StopReadData();
          return;
        }

        // The settings are checked before any port is touched, so an incompatible setup never
        // reinitializes the connection.
        if (!_mModel.IsReaderSettingsCompatibleForRead(_mSettings))
        {
          MessageBox.Show("The settings is not compatible for a read.", "Start Read");
          return;
        }

        if (SelectCommunicationPort())
          StartReadData();
        else
          AppendAndUpdateDataReceived("Flex3 not found");
      }
    }

    /// <summary>
    /// In simulated mode, a real port that is open is uninitialized and forgotten. Otherwise the
    /// same port is reused without reinitializing. A different port causes the old one to be
    /// uninitialized and the model to go offline before it is initialized on the new port. Returns
    /// false only when no matching device is found.
    /// </summary>
    private bool SelectCommunicationPort()
    {
      if (mSimulated.IsChecked == true)
      {
        if (!string.IsNullOrEmpty(mCurrentComPortString))
          _mModel.Uninitialize();

        mCurrentComPortString = "";
        _mModel.IsSimulated = true;
        return true;
      }

      _mModel.IsSimulated = false;
      FindComPortWithReader();
      if (string.IsNullOrEmpty(mComPortString))
        return false;

      if (mComPortString.Equals(mCurrentComPortString, StringComparison.OrdinalIgnoreCase))
        return true;

      if (!string.IsNullOrEmpty(mCurrentComPortString))
        _mModel.Uninitialize();

      _mModel.GoOffline(null);

      mCurrentComPortString = mComPortString;
      _mModel.Initialize(mComPortString);
      return true;
    }

    private void FindComPortWithReader()
    {
      // A port that is already in use is reused without probing, so a search happens only when
      // none is open.
      if (!string.IsNullOrEmpty(mCurrentComPortString))
      {
        mComPortString = mCurrentComPortString;
        mComPortFound = true;
      }
      else
      {
        _mModel.GoOffline(null);

        mComPortFound = false;
        mComPortString = string.Empty;

        ConnectedDevice[] connectedDevices;
        if (!_mModel.IsDeviceConnected(out connectedDevices)) return;

        // The first connected device whose ReaderModel equals the model's name, ignoring case,
        // supplies the port.
        foreach (var device in connectedDevices.Where(device=>device.ReaderModel.Equals(_mModel.GetName(), 
                 StringComparison.OrdinalIgnoreCase)))
        {
          mComPortString = device.Communication;
          mComPortFound = true;
          break;
        }
      }
    }
    #endregion

    private string GetReadData(DataReadyEventArgs e)
    {
      if (_mSettings.IsForFlexRead)
        return GetFlexReadData(e);
      return GetNonFlexReadData(e);
    }

    private void ClearBuffer()
    {
      _mLinesInBuffer = 0;
      mReadDataBuilder.Clear();
    }

    /// <summary>
    /// A flex read returns one column per data set. For every wavelength it reads rows start..end
    /// in column start + mRelativeColumn. For example, with rows 0–7, a starting column of 2 and
    /// relative column 1, it reads column 3, rows 0–7, and lists each value and each time.
    /// </summary>
    private string GetFlexReadData(DataReadyEventArgs e)
    {
      var data = e.AcquiredData as ReadEventFlexData;
      if (data.GetChecksumResult() == ChecksumResult.Fail) _mChecksumFail = true; 

      // An index lower than the previous one, for example 0 after 5, means the next column has
      // begun. The buffer is cleared and the new column number is shown, counted from 1.
      if (data.GetDataSetIndex() < _mLastDataSetIndex)
      {
        mRelativeColumn++;
        ClearBuffer();
        if (_mSettings.IsForFlexRead)
          AppendAndUpdateDataReceived(string.Format("Relative column: {0}", mRelativeColumn + 1));
      }

      var start = _mSettings.ReadAreaSettings.StartingWell;
      var end   = _mSettings.ReadAreaSettings.EndingWell;

      _mLastDataSetIndex = data.GetDataSetIndex();
      // Data set indices start at 0, so the index is shown plus one as the time point.
      var outputString = new StringBuilder(
        string.Format("Time Point: {0}\r\n", data.GetDataSetIndex() + 1));      

      var outputStringTime = new StringBuilder("\r\nTime: ");

      for (int waveIndex = 0; waveIndex < data.GetNumberOfWavelengths(); waveIndex++)
      {
        for (int r = start.RowIndex; r <= end.RowIndex; r++)
        {
          int c = start.ColumnIndex + mRelativeColumn;   

          var val = data.GetValue(waveIndex, r, c);
          outputString.Append(val.Value + ", ");
          outputStringTime.Append(val.Time + ", ");
        }
      }

      // The trailing ", " is trimmed from both lists, giving "Time Point: n", a line break, the
      // values, then a new line starting "Time: " with the times.
      string valueString  = outputString.ToString().TrimEnd(' ', ',') + " " +
                            outputStringTime.ToString().TrimEnd(' ', ',');
      return valueString;
    }

    /// <summary>
    /// A full read walks every well in the rectangle from the starting well to the ending well,
    /// wavelength by wavelength, then row by row, then column by column. Absorbance reads add a
    /// second pass of ValueB in the same order.
    /// </summary>
    private string GetNonFlexReadData(DataReadyEventArgs e)
    {
      var data = e.AcquiredData as AcquiredData;
      if (data.GetChecksumResult() == ChecksumResult.Fail) _mChecksumFail = true;

      var start = _mSettings.ReadAreaSettings.StartingWell;
      var end   = _mSettings.ReadAreaSettings.EndingWell;

      var outputString = new StringBuilder(
        string.Format("Time Point: {0}\r\n", data.GetDataSetIndex() + 1));

      for (var waveIndex = 0; waveIndex < data.GetNumberOfWavelengths(); waveIndex++)
      {
        for (var r = start.RowIndex; r <= end.RowIndex; r++)
        {
          for (var c = start.ColumnIndex; c <= end.ColumnIndex; c++)
          {
            outputString.Append(data.GetValue(waveIndex, r, c).Value + ", ");
          }
        }
      }

      if (_mSettings.ReadMode != ReadMode.Absorbance)
        return outputString.ToString().TrimEnd(' ', ',');

       outputString.AppendLine("\r\nValueB...");
       for (var waveIndex = 0; waveIndex < data.GetNumberOfWavelengths(); waveIndex++)
       {
         for (var r = start.RowIndex; r <= end.RowIndex; r++)
         {
           for (var c = start.ColumnIndex; c <= end.ColumnIndex; c++)
           {
             outputString.Append(data.GetValue(waveIndex, r, c).ValueB + ", ");
           }
         }
       }

      return outputString.ToString().TrimEnd(' ', ',');
    }

    private void AppendAndUpdateDataReceived(string appendString)
    {
      // The counter is incremented before the check, so the 11th append since the last clear
      // empties the buffer first and then adds its line.
      if (++_mLinesInBuffer > _mMaxLinesInBuffer)
      {
        ClearBuffer();
      }

      mReadDataBuilder.AppendLine(appendString);

      // CurrentData holds only the newest string, with its line breaks replaced by " -> " so that
      // it fits on one line.
      mViewModel.CurrentData = appendString.Replace("\r\n", " -> ");
      mViewModel.DataReceived = mReadDataBuilder.ToString();
    }

    private void EditSettings()
    {
      var settingsWindow = new SettingsWindow(_mSettings){ Owner = this };
      // A null dialog result counts as accepted. The edited settings are cast with "as", so a
      // non-Flex3Settings result leaves _mSettings null, and OnSettingsUpdated then skips the
      // refresh.
      if (settingsWindow.ShowDialog() ?? true)
      {
        _mSettings = settingsWindow.GetEditedSettings() as Flex3Settings;
        OnSettingsUpdated();
      }
    }

    private void Open5XFile()
    {
      var fileDialog = new OpenFileDialog { FilterIndex = 0, RestoreDirectory = true };
      if(fileDialog.ShowDialog(this) != true)
        return;

      var converter = new FileConverter();
      var result = converter.Convert(fileDialog.FileName, _mModel);
      // Settings are taken only when the conversion succeeds, with or without defaults applied.
      // Any other result leaves the current settings unchanged.
      if(ConvertResult.Success != result
        && ConvertResult.SuccessWithDefaultApplied != result)
        return;

      var hasNewSettings = false;
      var documentData = converter.GetSerializableDocumentData();
      // Takes a clone of the reader settings from the first plate section of the first experiment
      // that has one. The inner break ends the section loop, and hasNewSettings ends the
      // experiment loop.
      for(var expIndex = 0; expIndex < documentData.ExperimentList.Count && !hasNewSettings; expIndex++)
      {
        var experiment = documentData.ExperimentList[expIndex];
        for(var sectionIndex = 0; sectionIndex < experiment.SectionList.Count; sectionIndex++)
        {
          var plateData = experiment.SectionList[sectionIndex] as SerializablePlateSectionData;
          if(null == plateData)
          {
            continue;
          }

          _mSettings = plateData.CurrentReaderSettings.Clone() as Flex3Settings;
          hasNewSettings = true;
          break;
        }
      }
      if(hasNewSettings)
      {
        OnSettingsUpdated();
      }
    }



    #region UI Manipulation Functions
    private bool ReadStarted
    {
      get { return mReadStarted; }
      // Keeps the button label in step with the flag: "Stop Read" while a read runs, "Start Read"
      // otherwise.
      set
      {
        mReadStarted = value;
        mViewModel.StartStopButtonText = mReadStarted ? "Stop Read" : "Start Read";;
      }
    } 

    private void StartReadData()
    {
      _mChecksumFail = false;
      ClearBuffer();

      // The timestamp uses the invariant culture's "G" format, so it looks the same under any
      // locale.
      AppendAndUpdateDataReceived(DateTime.Now.ToString("G", System.Globalization.CultureInfo.InvariantCulture) + " - Read started...");

      if (_mSettings.IsForFlexRead)
        AppendAndUpdateDataReceived("Relative column: 1");

      // The settings must be set on the model before StartRead, because the command takes no
      // argument. ReadStarted then follows the command's result.
      _mModel.SetReaderSettings(_mSettings);

      var res = _mModel.ExecuteCommand(DeviceCommand.StartRead, null);
      ReadStarted = res.Result == CommandResult.Success;

      if (!ReadStarted)
        AppendAndUpdateDataReceived("Read failed to start.");
    }

    /// <summary>
    /// Only sends StopRead. ReadStarted is cleared later, when ReadCompleted arrives.
    /// </summary>
    private void StopReadData()
    {
      AppendAndUpdateDataReceived("Read stopped...");
      _mModel.ExecuteCommand(DeviceCommand.StopRead, null);
    }

    private void OnSettingsUpdated() 
    {
      if (SettingsSummary == null || _mSettings == null) return;
      SettingsSummary.RefreshTree(_mSettings.GetSettingsParameters());
    } 
    #endregion

    #region IDisposable, INotifyPropertyChanged
    /// <summary>
    /// The disposed flag makes repeated calls do nothing after the first one.
    /// </summary>
    public void Dispose()
    {
      if (disposed) return;
      _mModel.Uninitialize();
      _mModel.Dispose();
      _mSettings.Dispose();
      disposed = true;
    }

    protected virtual void OnPropertyChanged(string propertyName = null)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    private void App_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // While a read runs, closing is cancelled. Otherwise the handlers are detached before
      // Dispose, so the window gets no further events from the model.
      if(ReadStarted)
      {
        MessageBox.Show("A read is in progress. \r\nYou cannot exit yet.", 
          "Exit App");
        e.Cancel = true;
      }

      else
      {
        _mModel.DataReady -= _mModel_DataReady;
        _mModel.ReadCompleted -= _mModel_ReadCompleted;
        Dispose();
      }
    }

    private void App_Closed(object sender, EventArgs e)
    {
    }

    private void Flex3SettingsWf_Button_Click(object sender, RoutedEventArgs e)
    {
      //this sample is showing legacy settingwindow wrapper class to invoke settings window and not using the window manager as there is no global viewmodel to apply the settings.

      ReaderSettingsUIWrapper settingsWrapper = _mModel.GetReaderSettingsUI(_mSettings);

      var settingsWindow = settingsWrapper.GetSettingsWindow() as System.Windows.Window;
      if (settingsWindow == null)
        return;

      settingsWindow.Owner = this;

      // A null dialog result counts as accepted. The edited settings are read from the wrapper,
      // not from the window.
      if (settingsWindow.ShowDialog() ?? true)
      {
        _mSettings = settingsWrapper.GetEditedSettings() as Flex3Settings;
        this.OnSettingsUpdated();
      }
    }

    private void ButtonAirGap_Click(object sender, RoutedEventArgs e)
    {
      ExecuteRibbonButton("AirGap");
    }

    private void ExecuteRibbonButton(string name)
    {
      // Finds the command by name, ignoring case under the current culture. SingleOrDefault throws
      // if two commands match. A missing command, or one of another type, makes the call do
      // nothing through the null-conditional operators.
      var command = _mModel.GetCommandsList().GetCommandsList().SingleOrDefault(
                      cmd => cmd.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                      as InternalReaderCommand;
      var executor = command?.CommandExecute as CommandExecutor;
      executor?.Execute(null);
    }

    private void ButtonMinimumTime_Click(object sender, RoutedEventArgs e)
    {
      var settings = _mSettings;
      if (null != settings)
      {
        // The minimum times are shown only when the settings use fluidics. They are computed
        // before any value is read.
        if(!settings.IsFluidicUsed)
        {
          MessageBox.Show("This settings does not have any transfer.", "Minimum Time Calculations");
          return;
        }

        settings.CalculateMinimumReadTime();
        var builder = new StringBuilder();
        if (settings.IsForFlexRead)
        {
          // The minimum read time is shown only for flex reads. Every read lists the dispense time
          // of each transfer, numbered from 1.
          builder.Append(string.Format("Minimum Read Time: {0}s\r\n", _mSettings.FluidicSettings.MinimumReadTime));
        }
        builder.Append("Minimum Dispense Time:\r\n");
        for (var index = 0; index < settings.FluidicSettings.NumberOfTransfers; index++)
          builder.Append(string.Format("* Compound Transfer #{0}: {1}s\r\n", index + 1,
                                       settings.FluidicSettings.GetMinimumDispenseTime(index)));
        MessageBox.Show(builder.ToString(), "Minimum Time Calculations");
      }
    }
  }
}
