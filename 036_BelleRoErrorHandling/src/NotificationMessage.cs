namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// One looked-up message of a facility: its id and its text.
  /// </summary>
  public class NotificationMessage
  {
    public NotificationMessage(int messageId, string message)
    {
      MessageId = messageId;
      Message   = message;
    }

    public int    MessageId { get; private set; }
    public string Message   { get; private set; }

    public override string ToString()
    {
      return Message;
    }
  }
}
