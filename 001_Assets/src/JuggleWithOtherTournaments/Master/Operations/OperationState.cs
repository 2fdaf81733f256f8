/*
 * Named states for an operation; None is 0, so a default-initialised field reads as None.
 */
namespace Master.Operations
{
	public enum OperationState
	{
		None,
		WaitingToBeServiced,
		RequestSent,
		ServiceSuccessful,
		ServiceError
	}
}
