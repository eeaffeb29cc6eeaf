/*
 * Holds the main window's display state for data binding. Each setter stores its value and raises
 * PropertyChanged with the property's own name so that bound controls refresh. No setter compares
 * the old and new values, so every assignment notifies.
 */
using System.ComponentModel;

namespace ReadersFlex3SampleApp
{
  public class ReadersFlex3SampleAppViewModel : INotifyPropertyChanged
  {
    private bool     mIsSimulated     = false;
    private string   mDataReceived;
    private string   mCurrentData;
    private string   mCurrentIndex;
    /// <summary>
    /// Matches the label that MainWindow.ReadStarted sets when no read is running.
    /// </summary>
    private string   mStartStopButtonText = "Start Read";

    public bool IsSimulated
    {
      get
      {
        return mIsSimulated;
      }

      set
      {
        mIsSimulated = value;
        OnPropertyChanged("IsSimulated");
      }
    }


    public string DataReceived
    {
      get
      {
        return mDataReceived;
      }

      set
      {
        mDataReceived = value;
        OnPropertyChanged("DataReceived");
      }
    }
    
    public string CurrentData
    {
      get
      {
        return mCurrentData;
      }

      set
      {
        mCurrentData = value;
        OnPropertyChanged("CurrentData");
      }
    }
     
    public string CurrentIndex
    {
      get
      {
        return mCurrentIndex;
      }

      set
      {
        mCurrentIndex = value;
        OnPropertyChanged("CurrentIndex");
      }
    }

    public string StartStopButtonText
    {
      get
      {
        return mStartStopButtonText;
      }

      set
      {
        mStartStopButtonText = value;
        OnPropertyChanged("StartStopButtonText");
      }
    }


    /// <summary>
    /// A null name follows the INotifyPropertyChanged convention that all properties have changed.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName = null) 
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
