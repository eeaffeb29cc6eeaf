/*
 * Declares the calls the server makes back to a connected client over the duplex channel of
 * IAutomationService; one-way calls return at once, while CommandResponse and ServerRequest block
 * the server until the client returns a bool.
 */
using System.ServiceModel;

namespace GALRARIX.AutomationInterface
{
    /// <summary>
    /// Двунаправленное соединение, включающее и callback интерфейс
    /// </summary>
    public interface IAutomationNotification
    {
        // Callback - calls by Server
        [OperationContract(IsOneWay = true)]
        void ServerStatus(ServerStatus status);

        [OperationContract(IsOneWay = true)]
        void ErrorNotification(ErrorInfo error);

        [OperationContract(IsOneWay = false)]
        bool CommandResponse(CommandResponseParams commandResponse);
        [OperationContract(IsOneWay = false)]
        bool ServerRequest(AutomationCommand command);

        [OperationContract(IsOneWay = true)]
        void Notification(NotificationInfo command);
    }
}
