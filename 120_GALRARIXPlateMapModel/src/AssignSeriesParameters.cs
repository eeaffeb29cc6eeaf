/*
 * Holds the settings for one series assignment on a plate: the initial sample text, the template
 * plate and selected wells, and for each of two descriptions an inclusion flag plus a starting
 * value, step and operator, along with direction settings.
 */
using GALRARIX.CommonComponents.PlateUtility;

namespace GALRARIX.PlateMapModel
{
	public class AssignSeriesParameters
	{
		public string InitialSampleText { get; set; }
		public TemplatePlate TemplatePlate { get; set; }
		public RowColumnCollection SelectedWells { get; set; }
		public bool IsSampleDescription1Included { get; set; }
		public double Description1StartingValue { get; set; }
		public double Description1StepByValue { get; set; }
		public MathOperator Description1StepByOperator { get; set; }
		public double Description2StartingValue { get; set; }
		public double Description2StepByValue { get; set; }
		public MathOperator Description2StepByOperator { get; set; }
		public bool IsSampleDescription2Included { get; set; }
		public int XDirection { get; set; }
		public int YDirection { get; set; }
		public AssignSeriesDirection Direction { get; set; }
		public bool IsReverseDirection { get; set; }
	}
}
