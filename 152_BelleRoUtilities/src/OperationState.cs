namespace BelleRo.Utilities
{
	/// <summary>
	/// State of a stoppable operation as StoppableOperationStateChanged reports it.
	/// </summary>
	public enum OperationState
	{
		Idle,
		Running
	}
}
