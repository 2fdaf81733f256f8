using UnityEngine;

/*! \brief	Simple class used to wrap the text mesh with a useful localisation
 * 
 */
[ RequireComponent( typeof( TextMesh ) ) ]
public class TextMeshLocaliser : MonoBehaviour
{
	[SerializeField] private string m_stringKey;
	[SerializeField] private Color m_textColor;
	[SerializeField] private Shader m_textShader;

    private void Start()
    {
		MeshRenderer meshRenderer = GetComponent< MeshRenderer >();
		// Accessing .material gives this renderer its own material instance, so the shader and
		// colour changes do not affect other objects sharing it.
		Material mat = meshRenderer.material;
		if( mat != null )
		{
			if( m_textShader != null )
			{
				mat.shader = m_textShader;
			}
			// The colour is applied even when no shader override is set.
			mat.color = m_textColor;
		}
        UpdateLocalization();
    }
	
	private void UpdateLocalization()
	{
		// This is called only from Start, so the text is read once.
		TextMesh textMesh = GetComponent< TextMesh >();
		
		// Extract string value from localiser
		textMesh.text = Localiser.Instance.GetString( m_stringKey );
	}
}
