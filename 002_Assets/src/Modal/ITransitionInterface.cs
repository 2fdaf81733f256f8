// ITransitionInterface - a modal's transition on or off screen
public interface ITransitionInterface
{
	void BeginTransition();

	bool IsDone();
}
