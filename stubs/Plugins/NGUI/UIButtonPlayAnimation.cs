// Stand-in for NGUI's UIButtonPlayAnimation: plays an animation clip forward, backward or each way in turn when tapped.
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public Animation target;
    public string clipName;
    public UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick;
    public Direction playDirection = Direction.Forward;

    private bool m_playedForward;

    void OnClick()
    {
        if (trigger == UIButtonMessage.Trigger.OnClick)
        {
            Play();
        }
    }

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? UIButtonMessage.Trigger.OnPress : UIButtonMessage.Trigger.OnRelease))
        {
            Play();
        }
    }

    private void Play()
    {
        Animation anim = target != null ? target : GetComponentInChildren<Animation>();
        if (!enabled || anim == null || string.IsNullOrEmpty(clipName))
        {
            return;
        }
        m_playedForward = playDirection == Direction.Toggle ? !m_playedForward : playDirection == Direction.Forward;
        anim.Play(clipName);
        anim[clipName].speed = m_playedForward ? 1f : -1f;
    }
}
