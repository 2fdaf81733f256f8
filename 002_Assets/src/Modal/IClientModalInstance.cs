// IClientModalInstance - what the code that shows a modal sees of it
public interface IClientModalInstance
{
	ModalSystem.ModalState State { get; }

	UIRoot UIRoot { get; }

	object ProvidedDismissData { get; }
}
