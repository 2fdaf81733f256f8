// Stand-in for NGUI's UICheckbox: toggles when tapped (one of a group under radioButtonRoot) and tells its receiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public UISprite checkSprite;
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    private bool m_checked;

    public bool isChecked
    {
        get { return m_checked; }
        set
        {
            // a radio button is unchecked only by checking another one of its group
            if (value || radioButtonRoot == null)
            {
                Set(value);
            }
        }
    }

    void Awake()
    {
        m_checked = startsChecked;
        if (checkSprite != null)
        {
            checkSprite.alpha = m_checked ? 1f : 0f;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !m_checked;
        }
    }

    private void Set(bool state)
    {
        if (state == m_checked)
        {
            return;
        }
        if (state && radioButtonRoot != null)
        {
            foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
            {
                if (other != this)
                {
                    other.Set(false);
                }
            }
        }
        m_checked = state;
        if (checkSprite != null)
        {
            checkSprite.alpha = state ? 1f : 0f;
        }
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
        }
    }
}
