// Stand-in for Unity's LayerMask: only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    // A bit mask of layers, one bit per layer index (0 to 31).
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own (its project settings are not in the repo: these are the
        // layer names that its scripts ask for, from user layer 8 on).
        private static readonly string[] s_builtinLayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Track", "LocalCars", "RemoteCars", "HighresCar", "CameraFadeHighRes", "Minimap", "InputPointer"
        };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The index of the named layer, or -1 if there is no layer of that name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_builtinLayerNames.Length; i++)
            {
                if (s_builtinLayerNames[i] != null && s_builtinLayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
