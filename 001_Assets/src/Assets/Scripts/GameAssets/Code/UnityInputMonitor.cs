/// <summary>
/// Answers InputMonitor's key queries from Unity's legacy Input class: GetKeyDown reports whether a
/// key is being held, and GetKeyPressed reports whether it went down this frame.
/// </summary>
class UnityInputMonitor : InputMonitor
{
    public UnityInputMonitor (System.Collections.Generic.Dictionary<InputAction, InputActionBinder> bindings)
    {
        SetBindings(bindings);
    }
    #region implemented abstract members of InputMonitor
    public override bool GetKeyDown (UnityEngine.KeyCode key)
    {
        return UnityEngine.Input.GetKey(key);
    }        
    public override bool GetKeyPressed (UnityEngine.KeyCode key)
    {
        return UnityEngine.Input.GetKeyDown(key);
    }
    
    #endregion
}
