using UnityEngine;

/// <summary>
/// Fades a quad placed in front of this object. The alpha is driven either directly (InterpValue,
/// Alpha) or over time (FadeTo).
/// </summary>
public class CameraFade : MonoBehaviour
{
    //-------------------
    // Private Properties
    //-------------------
    [SerializeField]
    private Material m_material = null;

    [SerializeField]
    private float m_fadeInBoundry = 0.0f;

    //Use realtime 
    [SerializeField]
    public bool UseRealtime = false;

    //Fading rect height
    [SerializeField]
    private float m_distanceOffset = 1.0f;

    [SerializeField]
    private Vector2 m_rectSize = new Vector2(1.4f, 0.8f);

    [SerializeField]
    public Color FadeInColor = Color.black;

    [SerializeField]
    public Color FadeOutColor = Color.black;

    [SerializeField]
    private float m_fadeOutBoundry = 1.0f;

    [SerializeField]
    public string m_layerName = "Default";

    private bool m_manual = true;

    private GameObject m_meshObject = null;
    private MeshFilter m_filter = null;
    private MeshRenderer m_renderer = null;
    private Mesh m_mesh = null;

    private float m_interpValue = 0.0f;
    private float m_transitionTime = 0.0f;
    private float m_timer = 0.0f;
    private float m_lastTime = 0;

    private float m_startAlpha = 0.0f;
    private float m_endAlpha = 0.0f;

    //-------------------
    // Public Properties
    //-------------------

    /// <summary>
    /// Rect layer
    /// </summary>
    public LayerMask RectLayer
    {
        get
        {
            // The value holds the layer index, not a layer bit mask. The mesh object must already
            // exist from Awake.
            return (LayerMask)m_meshObject.layer;
        }
        set
        {
            m_meshObject.layer = value;
        }
    }

    /// <summary>
    /// InterpValue - sets the fade based off of a range from 
    /// 0 - fadeIn boundry, and fadeOut boundry - 1
    /// </summary>
    public float InterpValue
    {
        get
        {
            return m_interpValue;
        }
        set
        {
            m_interpValue = value;
            // Any direct set stops a running FadeTo, because Update only animates while this is
            // false.
            m_manual = true;

            //Calculate the alpha for fade in and fade out:

            //Fade in scale
            float fadeInAlpha = 0.0f;
            // A fade-in boundary of 0 turns fade-in off, which also keeps the division below from
            // using zero.
            if(FadeInBoundry > 0.0f)
            {
                // For example, a boundary of 0.2 and a value of 0.1 give an alpha of 0.5. At 0.2
                // or above it gives 0.
                fadeInAlpha = 1.0f - Mathf.Clamp01(InterpValue / m_fadeInBoundry);
            }

            //Fade out scale
            float fadeOutAlpha = 0.0f;
            // A fade-out boundary of 1 turns fade-out off and keeps the divisor above zero.
            if(FadeOutBoundry < 1.0f)
            {
                // For example, a boundary of 0.8 and a value of 0.9 give 0.1 / 0.2 = 0.5.
                fadeOutAlpha = Mathf.Clamp01((InterpValue - m_fadeOutBoundry) / (1.0f - m_fadeOutBoundry));
            }

            //Will set either the fade in or the fade out color
            Color colorToSet = m_material.color;

            // When both ranges overlap, fade-in takes precedence.
            if(fadeInAlpha > 0.0f)
            {
                colorToSet = FadeInColor;
                colorToSet.a = fadeInAlpha;
            }
            else if(fadeOutAlpha > 0.0f)
            {
                colorToSet = FadeOutColor;
                colorToSet.a = fadeOutAlpha;
            }
            else
            {
                //Clear the color
                colorToSet.a = 0.0f;
            }

            //Set the color
            m_material.color = colorToSet;
        }
    }

    /// <summary>
    /// Alpha value in the material
    /// </summary>
    public float Alpha
    {
        get
        {
            return m_material.color.a;
        }
        set
        {
            // Setting alpha directly also stops a running FadeTo.
            m_manual = true;

            //Only set the Alpha value on the material color
            Color colorToSet = m_material.color;
            colorToSet.a = value;
            m_material.color = colorToSet;
        }
    }

    /// <summary>
    /// Fade In boundry
    /// </summary>
    public float FadeInBoundry
    {
        get
        {
            return m_fadeInBoundry;
        }
        set
        {
            // Only this setter clamps to 0..1. Values entered in the inspector reach the field
            // directly.
            m_fadeInBoundry = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Fade out boundry attr
    /// </summary>
    public float FadeOutBoundry
    {
        get
        {
            return m_fadeOutBoundry;
        }
        set
        {
            m_fadeOutBoundry = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Fade Visiblity
    /// </summary>
    /// <value><c>true</c> if fade visible; otherwise, <c>false</c>.</value>
    public bool FadeVisible
    {
        get;
        private set;
    }

    //A callback for fade finished
    public System.Action FadeFinished;


    //-------------------
    // Methods
    //-------------------

    // Use this for initialization
    void Awake()
    {
        //Instantiate the material
        if(m_material != null)
        {
            // A private copy is made, so changing its color leaves the shared material asset
            // untouched.
            m_material = Instantiate(m_material) as Material;
        }

        CreatePlane();

        //Initialize member variables
        m_lastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Creates the plane which will be used to fade in/out
    /// </summary>
    private void CreatePlane()
    {
        //Create the Rect
        m_meshObject = new GameObject(gameObject.name + "-fade");
        // The layer is read from the name only at creation. Later changes go through RectLayer.
        m_meshObject.layer = LayerMask.NameToLayer( m_layerName );
        m_filter = m_meshObject.AddComponent<MeshFilter>();
        m_renderer = m_meshObject.AddComponent<MeshRenderer>();

        //Build the mesh
        Vector3[] vertices = new Vector3[4];
        // The quad spans twice m_rectSize, which by default is 2.8 by 1.6 units.
        vertices[0] = new Vector3(-m_rectSize.x, -m_rectSize.y, 0.0f); //bottom left
        vertices[1] = new Vector3(m_rectSize.x, -m_rectSize.y, 0.0f); //bottom right
        vertices[2] = new Vector3(-m_rectSize.x, m_rectSize.y, 0.0f);  //top left
        vertices[3] = new Vector3(m_rectSize.x, m_rectSize.y, 0.0f); //top right

        Vector3[] normals = new Vector3[4];
        normals[0] = Vector3.up;
        normals[1] = Vector3.up;
        normals[2] = Vector3.up;
        normals[3] = Vector3.up;

        Vector2[] uvs = new Vector2[4];
        // All UVs are zero, so only the material color decides what is drawn.
        uvs[0] = Vector3.zero;
        uvs[1] = Vector3.zero;
        uvs[2] = Vector3.zero;
        uvs[3] = Vector3.zero;

        int[] triangles = new int[6];
        // Two triangles, 0-1-2 and 1-3-2, cover the four corners.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 1;
        triangles[4] = 3;
        triangles[5] = 2;

        m_mesh = new Mesh();
        m_mesh.vertices = vertices;
        m_mesh.normals = normals;
        m_mesh.uv = uvs;
        m_mesh.triangles = triangles;
        m_mesh.RecalculateBounds();

        //Initialize the material alpha to 0
        m_material.color = Color.clear;  
        
        //Bind everything together
        m_filter.sharedMesh = m_mesh;
        m_renderer.sharedMaterial = m_material;
        m_renderer.castShadows = false;
        m_renderer.receiveShadows = false;

        m_meshObject.transform.parent = transform;
        // The quad sits m_distanceOffset units ahead along this object's local forward.
        m_meshObject.transform.localPosition = Vector3.forward * m_distanceOffset;
        // This world rotation makes the quad face back toward this object.
        m_meshObject.transform.rotation = Quaternion.LookRotation(-transform.forward);
    }

    /// <summary>
    /// Fades to a specific opacity alpha level in a specified amount of time
    /// </summary>
    public void FadeTo(float alpha, Color color, float time)
    {
        m_startAlpha = m_material.color.a;
        m_endAlpha = alpha;
        // The new RGB is applied at once at the current alpha, so only the alpha animates.
        color.a = m_startAlpha;
        m_material.color = color;
        m_manual = false;
        m_transitionTime = time;
        m_timer = 0.0f;
    }
	
    /// <summary>
    /// Update is called once per frame
    /// </summary>
	void Update ()
    {
        float currentTime = Time.realtimeSinceStartup;

        //Was just setting the InterpValue, no need to do anything
        if(m_manual == false)
        {
            Color color = m_material.color;
            // FadeFinished fires on the update where the timer reaches the fade time. Later
            // updates only hold the end alpha.
            if(m_timer <= m_transitionTime)
            {
                if(UseRealtime)
                {
                    m_timer += currentTime - m_lastTime;
                }
                else
                {
                    m_timer += Time.deltaTime;
                }
                // A zero or negative time jumps straight to the end alpha.
                var t = (m_transitionTime > 0) ? Mathf.Clamp01(m_timer / m_transitionTime) : 1.0f;
                
                color.a = Mathf.Lerp(m_startAlpha, m_endAlpha, t);
                m_material.color = color;

                if(m_timer >= m_transitionTime)
                {
                    if(FadeFinished != null)
                    {
                        FadeFinished();
                    }
                }
            }
            else
            {
                //Set the alpha to the end alpha
                color.a = m_endAlpha;
                m_material.color = color;
            }
        }

        // The quad is deactivated whenever it is fully transparent, so it is not rendered.
        FadeVisible = m_material.color.a > 0.0f;
        m_meshObject.SetActive( FadeVisible );

        // The time base is updated even when idle, so a later realtime fade does not count the
        // idle time.
        m_lastTime = currentTime;
    }
}
