// Stand-in for NGUI's UIButtonMessage: passes a click or press on its object to the target as the named message.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
        {
            Send();
        }
    }

    // the message carries the button's object; with no target it goes to the button's own object
    private void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
