// Stand-in for Fabric's DynamicMixer (Tazman Audio): keeps the mixer presets added, in order.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public class DynamicMixer : MonoBehaviour
    {
        internal static DynamicMixer s_instance;

        private readonly List<string> m_presets = new List<string>();

        // The active presets, the latest last.
        public List<string> Presets
        {
            get { return m_presets; }
        }

        private void Awake()
        {
            s_instance = this;
        }

        public void AddPreset(string name)
        {
            m_presets.Remove(name);
            m_presets.Add(name);
            Debug.Log("Fabric: preset " + name + " added");
        }
    }
}
