/*
 * Declares what a client can call on the server; its CallbackContract ties each channel to
 * IAutomationNotification, so a client must supply an implementation of that interface when it
 * opens the channel.
 */
using System;
using System.ServiceModel;


namespace GALRARIX.AutomationInterface
{
    #region ServiceContractsDefinition
    // Type of service
    [ServiceContract(Namespace = "GALRARIX.AutomationInterface", CallbackContract = typeof(IAutomationNotification))]  
    public interface IAutomationService
    {
        // Make own CommandStructures for each command
        [OperationContract(IsOneWay = false)]
        int SendCommand( AutomationCommand command);

        [OperationContract(IsOneWay = false)]
        int SendCommandWithResponse(AutomationCommand command, out CommandOutParams outParams);

        [OperationContract(IsOneWay = false)]
        bool ConnectToServer();

        /// <summary>
        /// One-way, so the caller gets no reply and no fault back from the server.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void DisconnectFromServer();
    }

    #endregion
}
