/// <summary>
/// The actions that the input bindings (ActionMaps) fire.
/// </summary>
public enum InputAction
{
    None,
    Accelerate,
    Brake,
    Reverse,
    Boost,
    DRS,
    ResetCar,
    Pause,
    Advance,
    NextUIElement,
    PreviousUIElement,
}
