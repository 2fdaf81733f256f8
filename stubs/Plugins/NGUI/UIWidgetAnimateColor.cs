// Stand-in for the NGUI add-on UIWidgetAnimateColor: a colour field (that animations can drive) passed on to the widget.
using UnityEngine;

public class UIWidgetAnimateColor : MonoBehaviour
{
    public Color color = Color.white;

    void Update()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = color;
        }
    }
}
