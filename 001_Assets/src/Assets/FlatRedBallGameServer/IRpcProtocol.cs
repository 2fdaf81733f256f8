namespace MF1ServerOperations
{
    /// <summary>
    /// The protocol an operation is sent with; operations take it when built and keep nothing of it.
    /// </summary>
    public interface IRpcProtocol
    {
    }
}
