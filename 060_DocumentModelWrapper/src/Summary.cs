/*
 * Keeps user-defined summaries. Each Summary stores a name, a description, formula text and a
 * number of decimal places, and rebuilds its results as a grid of invariant-culture strings when
 * the formula or precision changes. SummaryCollection hands out numbered Summary objects and then
 * stores them under their fixed Key. A summary counts toward the numbering of the next one only
 * once it has been added.
 */
namespace DocumentModelWrapper {
  using System;
  using System.Globalization;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Runtime.InteropServices;  // MarshalAs

  public class Summary {
    /// Construction
    public Summary(int summaryNum) {
      // The display number is one-based and culture-independent: summaryNum 0 gives the tag
      // "Summary#1".
      tagName = "Summary#" + (summaryNum + 1).ToString(CultureInfo.InvariantCulture);
      mName = tagName;
      mDescription = string.Empty;

      mNumberDP = 0;
      // mFormulaString starts null, so this call passes the change check, but the empty formula
      // builds no results and leaves the type NotYetEvaluated.
      SetFormulaString(string.Empty, 0);
    }

    public string Name {
      get{ return mName; }
      set{ mName = value; }
    }
    public string Description {
      get{ return mDescription; }
      set{ mDescription = value; }
    }
    public string FormulaString {
      get{ return mFormulaString; }
    }
    public void SetFormulaString(string formulaString, int numberOfDecimalPlaces) {

      // Repeating identical settings does nothing, so it neither rebuilds results nor advances the
      // value type.
      if ((formulaString != mFormulaString) || (numberOfDecimalPlaces != mNumberDP)) {

        bool colChanged = (mFormulaString != formulaString);

        mFormulaString = formulaString;
        mNumberDP = numberOfDecimalPlaces;

        mXDimension = 0;
        mYDimension = 0;
        // An empty formula resets the dimensions but keeps the previous results, units and type.
        if (formulaString.Length > 0) {
          // With 2 decimal places the format is "F2", so 111.123 becomes "111.12".
          string format = "F" + numberOfDecimalPlaces.ToString(CultureInfo.InvariantCulture);
          // Each formula change advances the value type one step: NotYetEvaluated to Number to
          // NumberArray to NumberArray2D to String, and String wraps back to Number. A change of
          // decimal places alone keeps the type and only reformats.
          if (colChanged) {
            if (mFormulaValueType == FormulaValueType.String) {
              mFormulaValueType = FormulaValueType.NotYetEvaluated;
            }
            mFormulaValueType += 1;
          }

          mUnitString = "nm";

          switch (mFormulaValueType) {

          case FormulaValueType.String:
          default: {
            string strData = "true";
            mResults = new string[1, 1];
            mResults[0, 0] = strData;
            break;
          }
          case FormulaValueType.Number: {
            mResults = new string[1, 1];
            double data = 111.123;
            mResults[0, 0] = data.ToString(format, CultureInfo.InvariantCulture);
            break;
          }
          case FormulaValueType.NumberArray: {
            double[] data = new double[4];
            data[0] = 111.123;
            data[1] = 222.123;
            data[2] = 333.123;
            data[3] = 444.123;
            mXDimension = data.Length;
            mResults = new string[1, mXDimension];
            // The grid is 1 by 4, so its Length of 4 matches the data array.
            for (int i = 0; i < mResults.Length; ++i) {
              double val = data[i];
              mResults[0, i] = val.ToString(format, CultureInfo.InvariantCulture);
            }
            break;
          }
          case FormulaValueType.NumberArray2D: {
            double[,] data = new double[3, 4];
            data[0, 0] = 111.123;
            data[0, 1] = 222.123;
            data[0, 2] = 333.123;
            data[0, 3] = 444.123;
            data[1, 0] = 555.123;
            data[1, 1] = 666.123;
            data[1, 2] = 777.123;
            data[1, 3] = 888.123;
            data[2, 0] = 999.123;
            data[2, 1] = 1000.123;
            data[2, 2] = 1001.123;
            data[2, 3] = 1002.123;
            // Dimension 0 (3 rows) becomes the X dimension and dimension 1 (4 columns) the Y
            // dimension.
            mXDimension = data.GetLength(0);
            mYDimension = data.GetLength(1);
            mResults = new string[mXDimension, mYDimension];
            for (int i = 0; i < mResults.GetLength(0); ++i) {
              for (int j = 0; j < mResults.GetLength(1); ++j) {
                double val = data[i, j];
                mResults[i, j] = val.ToString(format, CultureInfo.InvariantCulture);
              }
            }
            break;
          }
        }
      }
      }
    }
    public void SetFormulaString(string formulaString) {
      SetFormulaString(formulaString, mNumberDP);
    }
    public void SetFormulaString(int numberOfDecimalPlaces) {
      SetFormulaString(mFormulaString, numberOfDecimalPlaces);
    }
    public string Key {
      get { return tagName; }
    }
    /// <summary>
    /// Reports the type and the dimensions from the last rebuild: 4 and 0 for NumberArray, 3 and 4
    /// for NumberArray2D, and 0 and 0 for the other types or an empty formula.
    /// </summary>
    public void GetFormulaValueTypeData(
      out FormulaValueType formulaValueType,
      /// return 0 if this is not an array type
      out int xDimension,
      /// return 0 if this is not type-NumberArray2D
      out int yDimension) {
      formulaValueType = mFormulaValueType;
      xDimension = mXDimension;
      yDimension = mYDimension;
    }
    public void GetResults(out FormulaValueType type, out string[,] results, out string units) {
      type = mFormulaValueType;
      results = mResults;
      units = mUnitString;
    }

    /// Members
    // Unique generated tag name used to index the datum
    private string mName;
    private string mDescription;
    /// <summary>
    /// Fixed at construction, so Key stays the same when Name is changed.
    /// </summary>
    private readonly string tagName;

    // Formula, results and column
    private FormulaValueType mFormulaValueType;
    private string mFormulaString;
    private string[,] mResults;

    // Units category
    private string mUnitString;

    // Results format
    private int mNumberDP;
    private int mXDimension;
    private int mYDimension;
  }  // End of Summary.

  public class SummaryCollection {
    /// Construction
    public SummaryCollection() {
      mSummaries = new Dictionary<string, Summary>();
      mSummaryNum = 0;
    }
    /// Manipulator
    public void GetNewSummary(out Summary summary) {
      // Numbers by how many summaries have been added, restarting at 0 when the collection is
      // empty. The new summary is not stored until AddSummary is called, so two summaries obtained
      // before either is added get the same key, and adding the second one throws.
      int summaryNum = (mSummaries.Count == 0) ? 0 : mSummaryNum;
      summary = new Summary(summaryNum);
    }
    public void AddSummary(Summary summary, string name, string description, string formulaString) {
      summary.Name = name;
      summary.Description = description;
      // Keeps the summary's current decimal places.
      summary.SetFormulaString(formulaString);
      string key = summary.Key;
      mSummaries.Add(key, summary);
      mSummaryNum = mSummaryNum + 1;
    }

    public Summary GetSummary(string summaryKey) {
      // Throws KeyNotFoundException for an unknown key; UpdateSummary does the same.
      return mSummaries[summaryKey];
    }

    public void UpdateSummary(string summaryKey, string name, string description, string formulaString) {
      Summary summary = mSummaries[summaryKey];
      summary.Name = name;
      summary.Description = description;
      summary.SetFormulaString(formulaString);
    }

    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    public bool RemoveSummary(string summaryKey)
    {
      // Returns false when no summary has the key.
      return mSummaries.Remove(summaryKey);
    }

    /// Members
    private IDictionary<string, Summary> mSummaries;
    private int mSummaryNum;
  }  // End SummaryCollection
}
