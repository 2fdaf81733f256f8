// Stand-in for NGUI's UIRoot: the top of a UI hierarchy, laid out for a fixed virtual height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // the game's layouts are made for a 768 high screen
    public int manualHeight = 768;

    public int activeHeight
    {
        get { return manualHeight; }
    }
}
