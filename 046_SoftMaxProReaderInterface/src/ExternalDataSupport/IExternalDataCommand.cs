using System.Windows;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// What names an operation on external data.
    /// </summary>
    public interface IExternalOperation
    {
        string OperationID { get; }
        string Name { get; }
        string Description { get; }
    }

    /// <summary>
    /// An operation's name together with the icon of its button.
    /// </summary>
    public interface IExternalOperationInfo : IExternalOperation
    {
        BitmapImage SmallBitmap();
    }

    /// <summary>
    /// A command a plug-in offers on the external data of a plate section.
    /// </summary>
    public interface IExternalDataCommand
    {
        IExternalOperationInfo OperationInfo { get; }
        string SerializedParameters { get; }
        void Execute(IExternalOperationParamVer1 operationParameters);
        bool CanExecute(IExternalOperationParamVer1 operationParameters);
    }

    /// <summary>
    /// An external data control that lets the user select a region of its image to read.
    /// </summary>
    public interface ISelectionProvider
    {
        Rect GetSelectedRegion();
        Size GetSizeOfUnselectedArea();
    }
}
