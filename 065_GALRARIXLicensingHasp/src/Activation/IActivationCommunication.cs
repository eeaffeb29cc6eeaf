/*
 * Contract for sending an activation update string and returning the reply.
 */
namespace GALRARIX.Licensing.Hasp.Activation
{
	internal interface IActivationCommunication
	{
		string SendActivationRequest(string updateString);
	}
}
