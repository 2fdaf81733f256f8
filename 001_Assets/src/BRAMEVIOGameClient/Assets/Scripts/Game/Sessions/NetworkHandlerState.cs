// The connection state of a session's network handler.
public enum NetworkHandlerState
{
	Connected,
}
