/*
 * Holds a sample's identity, its group link and its series settings: two description values, each
 * with a step value and math operator, plus a direction, a reverse flag and initial X and Y
 * directions. SampleOf binds the sample to a group and gives it a fresh Id. Clone copies the Id
 * and every setting but not the group, which lets GroupHierarchyCloneManager key clones by Id
 * while the clone stays unattached until SampleOf is called on it.
 */
using System;

namespace GALRARIX.PlateMapModel
{
    public class Sample
    {
        private Guid mGuid = Guid.NewGuid();
        private Group mGroup;

        /// <summary>
        /// The defaults are a step of 2 with Divide for both descriptions, Top direction and no
        /// reversal; InitialXDirection and InitialYDirection stay 0.
        /// </summary>
        public Sample()
        {
            Description1StepByValue = 2;
            Description2StepByValue = 2;
            Description1Operator = MathOperator.Divide;
            Description2Operator = MathOperator.Divide;
            SeriesDirection = AssignSeriesDirection.Top;
            ReverseSeriesEnabled = false;
        }

        /// <summary>
        /// Also replaces the Id, so after this call the sample no longer matches Ids recorded
        /// before it, including the Ids of its earlier clones.
        /// </summary>
        public void SampleOf(Group group)
        {
            mGuid = Guid.NewGuid();
            mGroup = group;
        }

        public Guid Id
        {
            get { return mGuid; }
        }

        public string Name { get; set; }
        public bool IsGroupBlank { get; set; }
        public string Description1Value { get; set; }
        public string Description2Value { get; set; }

        public double Description1StepByValue { get; set; }
        public double Description2StepByValue { get; set; }
        public MathOperator Description1Operator { get; set; }
        public MathOperator Description2Operator { get; set; }
        public AssignSeriesDirection SeriesDirection { get; set; }
        public bool ReverseSeriesEnabled { get; set; }
        public int InitialXDirection { get; set; }
        public int InitialYDirection { get; set; }
        /// <summary>
        /// Null until SampleOf is called, since there is no setter.
        /// </summary>
        public Group Group
        {
            get
            {
                return mGroup;
            }
        }
        public object Clone()
        {
            var cloneSample = new Sample();
            cloneSample.mGuid = mGuid;
            cloneSample.Name = Name;
            cloneSample.IsGroupBlank = IsGroupBlank;
            cloneSample.Description1Value = Description1Value;
            cloneSample.Description2Value = Description2Value;
            cloneSample.Description1StepByValue = Description1StepByValue;
            cloneSample.Description2StepByValue = Description2StepByValue;
            cloneSample.Description1Operator = Description1Operator;
            cloneSample.Description2Operator = Description2Operator;
            cloneSample.SeriesDirection = SeriesDirection;
            cloneSample.ReverseSeriesEnabled = ReverseSeriesEnabled;
            cloneSample.InitialXDirection = InitialXDirection;
            cloneSample.InitialYDirection = InitialYDirection;

            return cloneSample;
        }

        /// <summary>
        /// Returns null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
