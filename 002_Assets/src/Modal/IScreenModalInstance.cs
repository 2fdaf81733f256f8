// IScreenModalInstance - what the scripts of a modal's screen see of it (handed to them by BindModalInstance)
public interface IScreenModalInstance
{
	object ProvidedShowData { get; }

	ITransitionInterface TransitionOnInterface { set; }

	ITransitionInterface TransitionOffInterface { set; }

	void Dismiss(object dismissData);
}
