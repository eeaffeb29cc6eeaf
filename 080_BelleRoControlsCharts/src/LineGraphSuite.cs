#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.Contracts;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Controls.Charts
{
    /// <summary>
    /// Defines a set of parameters for controlling the behavior of a line graph.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class LineGraphSuite : ParameterSuite
    {
        #region Private Fields
        /// <summary>
        /// Each line ID is used twice, once to create a child suite and once to look it up in the
        /// matching LineN property, so the two uses must stay identical.
        /// </summary>
        private const string _SuiteID = "LineGraph";
        private const string _LinesID = "Lines";
        private const string _Line1ID = "Line 1"; 
        private const string _Line2ID = "Line 2";
        private const string _Line3ID = "Line 3";
        private const string _Line4ID = "Line 4";
        private const string _Line5ID = "Line 5";
        private const string _Line6ID = "Line 6";
        private const string _Line7ID = "Line 7";
        private const string _Line8ID = "Line 8";
        #endregion Private Fields

        #region Constructors

        public LineGraphSuite() : base(_SuiteID, UserStrings.ChartLineGraphSettingsDisplayName)
        {
            _Initialize();
        }

        #endregion Constructors

        #region Public Properties

        [Scriptable]
        public CollectionParameter<LineSuite> Lines { get; private set; }

        #endregion Public Properties

        #region Private Methods

        private void _Initialize()
        {
            // The collection is created with this suite as its owner before any line is added to
            // it.
            Lines = CollectionParameter<LineSuite>.Create(this,
                                                          _LinesID,
                                                          UserStrings.ChartLineGraphLinesDisplayName,
                                                          UserStrings.ChartLineGraphLinesDescription);
            Lines.Add(new LineSuite(_Line1ID));
            Lines.Add(new LineSuite(_Line2ID));
            Lines.Add(new LineSuite(_Line3ID));
            Lines.Add(new LineSuite(_Line4ID));
            Lines.Add(new LineSuite(_Line5ID));
            Lines.Add(new LineSuite(_Line6ID));
            Lines.Add(new LineSuite(_Line7ID));
            Lines.Add(new LineSuite(_Line8ID));
        }

        #endregion Private Methods

        #region Helper Properties
        
        /// <summary>
        /// Each shortcut looks its line up by ID string through the collection's indexer, not by
        /// position.
        /// </summary>
        public LineSuite Line1 { get { return Lines[_Line1ID]; } }
        public LineSuite Line2 { get { return Lines[_Line2ID]; } }
        public LineSuite Line3 { get { return Lines[_Line3ID]; } }
        public LineSuite Line4 { get { return Lines[_Line4ID]; } }
        public LineSuite Line5 { get { return Lines[_Line5ID]; } }
        public LineSuite Line6 { get { return Lines[_Line6ID]; } }
        public LineSuite Line7 { get { return Lines[_Line7ID]; } }
        public LineSuite Line8 { get { return Lines[_Line8ID]; } }

        #endregion Helper Properties
    }
}
