using UnityEngine;

/// <summary>
/// An NGUI button that tells whether it is held down (NGUI sends OnPress(true) on touch, OnPress(false) on release).
/// </summary>
public class UITouchButton : MonoBehaviour
{
    public bool IsPressed { get; private set; }

    private void OnPress(bool isPressed)
    {
        IsPressed = isPressed;
    }
}
