namespace SoftMaxPro.ViewController
{
    ///<summary>control contains details for an axis label</summary>
    public interface IAxisLabelDetails
    {
        ///<summary>Gets or sets axis label inclination angle</summary>
        int InclinationAngle { get; set; }

        ///<summary>Gets or sets axis label style</summary>
        IAxisLabelStyle LabelStyle { get; set; }
    }
}
