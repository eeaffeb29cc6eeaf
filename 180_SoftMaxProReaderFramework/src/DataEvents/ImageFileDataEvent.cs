/*
 * Carries an acquired image path to a DataReady handler. Generate returns null for a null handler.
 * Otherwise it returns an event whose Process wraps the path in a private ImagePathData and raises
 * the handler with it inside ReadDataEventArgs.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using System;

namespace SoftMaxPro.ReaderFramework.DataEvents
{
  class ImageFileDataEvent : IProcessDataEvent
  {
    private readonly IImagePathData _imagePathData;
    private readonly EventHandler<ReadEventArgs> _dataReady;

    internal static IProcessDataEvent Generate(IImagePathData imagePathData, EventHandler<ReadEventArgs> dataReady)
    {
      return dataReady == null ? null : new ImageFileDataEvent(imagePathData, dataReady);
    }

    private ImageFileDataEvent(IImagePathData imagePathData, EventHandler<ReadEventArgs> dataReady)
    {
      _imagePathData = imagePathData;
      _dataReady = dataReady;
    }

    public void Process()
    {
      // DataPath is read here rather than in the constructor, so the path sent is the one the
      // source holds when Process runs.
      _dataReady(this, new ReadDataEventArgs(new ImagePathData(_imagePathData.DataPath)));
    }

    class ImagePathData : IReadImageDataPath
    {
      private readonly string _imagePath;

      internal ImagePathData(string imagePath)
      {
        _imagePath = imagePath;
      }

      public string DataPath
      {
        get { return _imagePath; }
      }
    }
  }
}
