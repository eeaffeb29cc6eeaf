/*
 * Runs automatic PMT-gain reads as a sequence of up to three reads. The first read uses the
 * original layout. Each later read uses a plate-mode layout holding only the wells that overflowed
 * in the previous read, and the gain type steps from 2 down to 0. The caller alternates
 * GetNextRead and CombineResults: CombineResults merges each read into one result container and
 * refills the re-read layout, and GetNextRead returns null once that layout holds no wells.
 */
using System.Linq;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;

namespace Apex.Device.Methods
{
  /// <summary>
  /// This class provides the settings for making an automatic multiple read
  /// for computing the auto pmt gain.
  /// </summary>
  public class AutoPmtGainCombinedReadSetup : ICombinedReadingSetup
  {
    IDetectMethod mDetectMethod;
    ILayout mOriginalLayout;
    ILayout mCurrentLayout;
    IInstrument mReader;
    RawDataContainer mFinalResults;

    public AutoPmtGainCombinedReadSetup(IDetectMethod detectMethod, ILayout layout, IInstrument reader)
    {
      mDetectMethod = detectMethod;
      mOriginalLayout = layout;
      mReader = reader;

      // One-cycle result container sized from the layout and the detection area; every read's data
      // is merged into it.
      mFinalResults = new RawDataContainer(1, layout.Rows, layout.Cols,
        (int)detectMethod.DetectionArea.Y, (int)detectMethod.DetectionArea.X, false, 1);

      // Layout for re-reads, filled by CombineResults and read as a whole plate.
      mCurrentLayout = new Layout(mOriginalLayout.Rows, mOriginalLayout.Cols);
      mCurrentLayout.MeasurementDirection = ProcModes.Plate;
    }
    
    public int MaximumNrOfReads
    {
      get { return 3; }
    }

    public IMethodController GetNextRead(int currentReadIndex)
    {      
      // A null controller ends the sequence.
      if (mCurrentLayout.Wells.Count == 0)
      {
        return null;
      }
      if (currentReadIndex > 0)
      {
        mDetectMethod.ProcessMode = ProcModes.Plate;
      }
      // Read 0 uses gain type 2, read 1 uses 1, read 2 uses 0.
      mDetectMethod.PmtGain.GainType = (PmtGainType)(MaximumNrOfReads - 1 - currentReadIndex);
      mCurrentLayout.StartingReadingHeight = mOriginalLayout.StartingReadingHeight;
      // Only the first read covers the original layout; later reads cover the collected wells.
      return mReader.GetMethodController(mDetectMethod, (currentReadIndex > 0) ? mCurrentLayout : mOriginalLayout);
    }

    public RawDataContainer CombineResults(RawDataContainer currentData, int currentReadIndex)
    {
      // Cleared so it holds only the wells that overflowed in this read.
      mCurrentLayout.Wells.Clear();

      for (int c = 0; c < currentData.Cycles; c++)
      {
        mFinalResults.CycleDataArray[c].CycleTime = currentData.CycleDataArray[c].CycleTime;
        mFinalResults.CycleDataArray[c].Temperature = currentData.CycleDataArray[c].Temperature;
        for (int r = 0; r < currentData.CycleDataArray[c].Rows; r++)
        {
          for (int m = 0; m < currentData.CycleDataArray[c].Columns; m++)
          {
            WellStatus wellStatus = GetWellStatus(currentData.CycleDataArray[c].WellArray[r, m]);
            // Before the last read, overflowed wells are queued and not copied, so their values
            // come from a later read; skipped wells are never copied, and on the last read
            // overflowed values are kept as they are.
            if ((wellStatus == WellStatus.Overflow) && (currentReadIndex < MaximumNrOfReads - 1))
            {
              mCurrentLayout.Wells.Add(r + 1, m + 1, "S", 1);
            }
            else if (wellStatus != WellStatus.Skip)
            {              
              CopyWellData(currentData.CycleDataArray[c].WellArray[r, m], mFinalResults.CycleDataArray[c].WellArray[r, m]);
            }
          }
        }
      }
      // Bounds are recomputed after the wells have been added.
      mCurrentLayout.SetMinMax();
      return mFinalResults;
    }

    private void CopyWellData(Apex.Extensibility.Data.WellData sourceData, Apex.Extensibility.Data.WellData destinationData)
    {
      // Wells of different size are silently left uncopied.
      if ((sourceData.Rows != destinationData.Rows) || (sourceData.Columns != destinationData.Columns))
      {
        return;
      }
      for (int r = 0; r < sourceData.Rows; r++)
      {
        for (int m = 0; m < sourceData.Columns; m++)
        {
          destinationData.put(r, m, sourceData.get(r, m));
          destinationData.putStatus(r, m, sourceData.getStatus(r, m));
        }
      } 
    }

    private WellStatus GetWellStatus(WellData wellData)
    {
      // Returns the first non-OK status, scanning row by row, or OK when every point is OK or the
      // well is empty.
      for (int r = 0; r < wellData.Rows; r++)
      {
        for (int m = 0; m < wellData.Columns; m++)
        {
          if (wellData.getStatus(r, m) != WellStatus.OK)
          {
            return wellData.getStatus(r, m);
          }
        } 
      }
      return WellStatus.OK;
    }
  }
}
