using System;
using System.Collections.Generic;
using UnityEngine;

// The developer debug panel: behaviours register a module (a name and the IMGUI code that draws its controls) while
// they are enabled. Nothing draws IMGUI here, so a control hands back its value as it stands, as it does without input.
public static class DebugUI
{
    private static readonly Dictionary<string, Action> s_modules = new Dictionary<string, Action>();

    public static void Register(string name, Action drawModule)
    {
        s_modules[name] = drawModule;
    }

    public static void UnRegister(string name)
    {
        s_modules.Remove(name);
    }

    public static float FloatInput(string label, float value)
    {
        return value;
    }

    public static float FloatSlider(string label, float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }
}
