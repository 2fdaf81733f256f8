using UnityEngine;

// The menus' background blur: the screens set m_blurAmount (0 none .. 1 full) as they slide in and out.
public class FxController : MonoBehaviour
{
    public float m_blurAmount;
}
