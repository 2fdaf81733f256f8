// The lobby a network handler is connected to (a ghost race has none).
public class LobbyState
{
}
