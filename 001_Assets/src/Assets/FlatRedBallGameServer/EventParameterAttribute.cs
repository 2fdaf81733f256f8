namespace MF1ServerOperations
{
    /// <summary>
    /// A parameter of an event (GamePackageEx built with isEvent).
    /// </summary>
    public class EventParameterAttribute : DataMemberAttribute
    {
    }
}
