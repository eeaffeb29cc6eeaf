/*
 * Lists the notification kinds INotificationService methods take as their type argument, numbered
 * from zero.
 */
namespace Apex.Remoting
{
	public enum NotificationTypes
	{
		NotificationJoinIn,
		NotificationExit,
		NotificationMessage,
		NotificationDeviceListChanged,
		NotificationGainedControl,
		NotificationLostControl,
		NotificationCommand,
		NotificationFWUpdateProgress
	};
}
