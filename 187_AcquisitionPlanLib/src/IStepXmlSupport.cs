/*
 * Produces an XML summary object from an index and input data.
 */
namespace AcquisitionPlanLib
{
    public interface IStepXmlSupport
    {
        object XmlSummary(int index, object data);
    }
}
