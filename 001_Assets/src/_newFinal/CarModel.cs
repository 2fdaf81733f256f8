/*
 * Applies one of several driver looks to a car model. The View index selects a ViewData entry.
 * Refresh then replaces body materials on child renderers with the selected entry's material and
 * shows only that entry's helmet. It finishes by collecting renderers again and switching them on.
 * SetRender turns every collected renderer on or off together.
 */
using System;

using UnityEngine;

public class CarModel : MonoBehaviour
{
    /// <summary>
    /// Index into m_views that backs View.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private int                     m_driver;

    [SerializeField]
    private ViewData[]              m_views;

    private MeshRenderer[]          m_renderers;

    private bool m_render = true;


    public int View
    {
        get
        {
            return m_driver;
        }

        set
        {
            if (m_driver == value)
            {
                return;
            }
            // Out-of-range requests are clamped, for example 5 with three views becomes 2. The
            // equality test runs before clamping, so such a request still triggers a Refresh.
            m_driver = Mathf.Clamp(value, 0, m_views.Length - 1);
            Refresh();
        }
    }

    public bool Render
    {
        get
        {
            return m_render;
        }
    }

    public ViewData[] ViewList
    {
        get
        {
            return m_views;
        }

        set
        {
            m_views = value;
        }
    }

    private void Awake()
    {
        m_renderers = GetComponentsInChildren<MeshRenderer>();
    }

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (m_views == null)
        {
            return;
        }
        //set material
        if (m_renderers != null)
        {
            foreach (MeshRenderer ren in m_renderers)
            {
                if (ren.sharedMaterials != null)
                {
                    for (int i = 0; i < m_views.Length; i++)
                    {
                        if (Array.Exists(ren.sharedMaterials, delegate(Material mat) { return mat.name == m_views[i].bodyMaterial.name; }))
                        {
                            // Edited as a copy and assigned back, because changes to the returned
                            // array are not applied to the renderer by themselves.
                            Material[] sharedMats = ren.sharedMaterials;
                            for (int k = 0; k < sharedMats.Length; k++)
                            {
                                if (sharedMats[k].name == m_views[i].bodyMaterial.name)
                                    sharedMats[k] = m_views[m_driver].bodyMaterial;
                            }
                            ren.sharedMaterials = sharedMats;
                            break;
                        }
                    }
                }
            }
        }
        //show head
        for (int i = 0; i < m_views.Length; i++)
        {
            if (m_views[i].helmetMesh != null)
            {
                m_views[i].helmetMesh.gameObject.SetActive(i == m_driver);
            }
        }
        // Collected again without inactive objects, so the hidden helmets are left out of
        // SetRender.
        m_renderers = GetComponentsInChildren<MeshRenderer>();
        SetRender(true);
    }

    /// <summary>
    /// Depends on m_renderers, which is first filled in Awake.
    /// </summary>
    public void SetRender(bool render)
    {
        m_render = render;
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].enabled = render;
        }
    }

    [Serializable]
    public class ViewData : ICloneable
    {
        public string           name;
        public MeshRenderer     helmetMesh;
        public Material         bodyMaterial;

        /// <summary>
        /// A shallow copy, except that the helmet is instantiated so each clone owns a separate
        /// helmet object for the caller to parent.
        /// </summary>
        public object Clone()
        {
            ViewData view = (ViewData)MemberwiseClone();

            if (helmetMesh != null)
            {
                GameObject instance = Instantiate(helmetMesh.gameObject) as GameObject;
                if (instance != null)
                {
                    view.helmetMesh = instance.GetComponent<MeshRenderer>();
                }
            }
            return view;
        }
    }
}
