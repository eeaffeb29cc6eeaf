/*
 * Wraps a method-info text from the instrument and pulls numeric fields out of it by searching for
 * labels and reading up to the next '|' separator. The constructor stores the text as given or
 * first passes it through UnMask, and every getter then reads that one stored string. The
 * Available properties check for a label or its value without throwing. Their value getters throw
 * when the label or value is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Apex.Device.Methods
{
  public class MethodInfoParserV2
  {
    private string mthdInfo;

    public MethodInfoParserV2(string methodInfo)
    {
      // The text counts as plain when "INFO" begins at index 2; otherwise it is unmasked. Input
      // shorter than 12 characters makes Substring throw here.
      mthdInfo = methodInfo.Substring(2, 10).StartsWith("INFO") ?  methodInfo : UnMask(methodInfo);
    }

    private string UnMask(string methodInfo)
    {
      var unmasked = new char[methodInfo.Length];
      for (int i = 0; i < methodInfo.Length; i++)
      {
        // Each character is shifted down by one code point, so 'J' becomes 'I'.
        unmasked[i] = (char)(methodInfo[i] - 1);
      }
      return new string(unmasked);
    }

    public string HumanReadable
    {
      get
      {
        return mthdInfo;
      }
    }


    public int CorrectedLoops
    {
      get
      {
        try
        {
          var indexOfCorrLoopString = GetIndexForCorrLoopsString();
          var indexOfEndOfMethDur = mthdInfo.IndexOf("|", indexOfCorrLoopString, StringComparison.Ordinal);
          // The offset +11 skips the 10-character label and the one character after it, and -12
          // also drops the one character before '|'; for "Corr Loops:5 |" this yields "5". When
          // the label is absent, IndexOf gets start -1 and throws, so callers should check
          // CorrectedLoopsAvailable first.
          var substringCorrLoops = mthdInfo.Substring(indexOfCorrLoopString + 11, indexOfEndOfMethDur - (indexOfCorrLoopString + 12));
          return int.Parse(substringCorrLoops);
        }
        catch (Exception ex)
        {
          Trace.WriteLine("Corr Loops cannot be read due to: " + ex.Message, "MethodInfoParserV2");
          throw;
        }
      }
    }

    private int GetIndexForCorrLoopsString()
    {
      return mthdInfo.IndexOf("Corr Loops", StringComparison.Ordinal);
    }

    public bool CorrectedLoopsAvailable
    {
      get
      {
        return GetIndexForCorrLoopsString() != -1;
      }
    }

    public int AttenuationFactorPMT2
    {
      get
      {
        try
        {
          var indexOfCorrLoopString = GetIndexForTrfMembraneFactor();
          var indexOfEndOfMethDur = mthdInfo.IndexOf("|", indexOfCorrLoopString);
          // Same pattern as CorrectedLoops, with the 20-character label: +21 and -22.
          var substringCorrLoops = mthdInfo.Substring(indexOfCorrLoopString + 21, indexOfEndOfMethDur - (indexOfCorrLoopString + 22));
          return int.Parse(substringCorrLoops);
        }
        catch (Exception ex)
        {
          Trace.WriteLine("TRFMembranePMTFactor cannot be read due to: " + ex.Message, "MethodInfoParserV2");
          throw;
        }
      }
    }

    private int GetIndexForTrfMembraneFactor()
    {
      return mthdInfo.IndexOf("TRFMembranePMTFactor", StringComparison.Ordinal);
    }

    public bool AttenuationFactorPMT2Available
    {
      get
      {
        return GetIndexForTrfMembraneFactor() != -1;
      }
    }

    public double LinearisationFactorPMT1
    {
      get
      {
        return GetLinFactor(0);
      }
    }
    public double LinearisationFactorPMT2
    {
      get
      {
        return GetLinFactor(1);
      }
    }

    private double GetLinFactor(int indexOfFactor)
    {
      try
      {
        // Parse errors are rethrown, unlike GetLinFactorText, which swallows its own errors.
        return double.Parse(GetLinFactorText(indexOfFactor), CultureInfo.InvariantCulture);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("PMT Lin Factor cannot be read due to: " + ex.Message, "MethodInfoParserV2");
        throw;
      }
    }

    private string GetLinFactorText(int indexOfFactor)
    {
      try
      {
        var indexOfLinFactorString = mthdInfo.IndexOf("PMT Lin Factor", StringComparison.Ordinal);
        var indexOfColonAfterlinFactor = mthdInfo.IndexOf(":", indexOfLinFactorString, StringComparison.Ordinal);
        var indexOfEndOfLine = mthdInfo.IndexOf("|", indexOfLinFactorString, StringComparison.Ordinal);
        // Takes the text between the first ':' after the label and the first '|' after it. "PMT
        // Lin Factor: 1.02/0.98|" gives " 1.02/0.98", and index 0 or 1 then selects one factor.
        var substringLinFactor = mthdInfo.Substring(indexOfColonAfterlinFactor + 1, indexOfEndOfLine - indexOfColonAfterlinFactor - 1);
        return substringLinFactor.Split(new[] { '/' })[indexOfFactor];

      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("PMT Lin Factor cannot be read due to: " + ex.Message, "MethodInfoParserV2");
        // An empty result is what makes the matching Available property false.
        return string.Empty;
      }
    }

    public bool LinearisationFactorPMT1Available
    {
      get
      {
        return !string.IsNullOrEmpty(GetLinFactorText(0));
      }
    }

    public bool LinearisationFactorPMT2Available
    {
      get
      {
        return !string.IsNullOrEmpty(GetLinFactorText(1));
      }
    }

    private string GetMeasPosLine
    {
      get
      {
        var splittedInfo = mthdInfo.Split(new[] { '|' });
        // The segment must start with this exact text, including the leading space, or no line is
        // found and "" is returned.
        var measString = " MeasPositions (forward Line): ";
        foreach (var item in splittedInfo)
        {
          if (item.StartsWith(measString))
          {
            return item.TrimEnd(new[] { ' ' }).Replace(measString, "");
          }
        }
        return "";
      }
    }

    public int FirstBrightMeasPosition
    {
      get
      {
        // For the line "3 5 7 9" this gives 3 and LastBrightMeasPosition gives 9. An empty line
        // makes int.Parse throw.
        return int.Parse(GetMeasPosLine.Split(new[] { ' ' })[0]);
      }
    }

    public int LastBrightMeasPosition
    {
      get
      {
        return int.Parse(GetMeasPosLine.Split(new[] { ' ' })[GetMeasPosLine.Split(new[] { ' ' }).Length - 1]);
      }
    }

    public List<int> MeasPositions
    {
      get
      {
        List<int> meaPosList = new List<int>();
        try
        {
          var meaPosNumbers = GetMeasPosLine.Split(new[] { ' ' });
          // Skips the first and last tokens, so "3 5 7 9" yields [5, 7]. A parse failure keeps the
          // entries added so far.
          for (int i = 1; i < meaPosNumbers.Length - 1; i++)
          {
            meaPosList.Add(int.Parse(meaPosNumbers[i]));
          }
        }
        catch (Exception ex)
        {
          Trace.WriteLine("MeasPositions: " + ex.Message, "MethodInfoParserV2");
        }

        return meaPosList;
      }
    }
    //|MeasPositions (forward Line):| |Step|Measure|Step|Measure|Step|

  }
}
