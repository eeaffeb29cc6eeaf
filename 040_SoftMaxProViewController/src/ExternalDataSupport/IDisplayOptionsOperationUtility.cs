/*
 * Contract that returns display-option parameters for an external data source, and shows display
 * options and applies the chosen parameters to that source.
 */
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    public interface IDisplayOptionsOperationUtility
    {
        string GetParametersForDisplayOptions(IExternalDataSource externalDataSource);

        bool ShowDisplayOptionsAndApplyParametersToDataSource(IExternalDataSource externalDataSource, IPlateInfo plateInfo);
    }
}
