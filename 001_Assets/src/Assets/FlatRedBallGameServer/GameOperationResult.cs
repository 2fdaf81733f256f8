namespace MF1ServerOperations
{
    /// <summary>
    /// What a race state hands back for a request: the operation, as far as its service state goes.
    /// </summary>
    public interface GameOperationResult
    {
        Master.Operations.OperationState State { get; set; }
    }
}
