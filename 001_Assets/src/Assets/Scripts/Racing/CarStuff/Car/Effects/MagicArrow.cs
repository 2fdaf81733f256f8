/*
 * Builds a flat, tapering strip mesh at start-up, then each SetArrow call aims, stretches and
 * tints it to point a given direction and length from this object's position. SetArrow picks a
 * colour and a length cap from ghost, assist and braking state and advances a texture scroll by
 * car speed. SetMagicArrowData then sets the rotation, scale and material values. Visibility
 * follows the component's enabled state through the renderer that Start adds, so SetArrow must not
 * run before Start.
 */
using UnityEngine;

public class MagicArrow : MonoBehaviour
{
	[SerializeField]
	private Color m_magicArrowStartColor;

	[SerializeField]
	private Color m_magicArrowStartColorAssisted;

	[SerializeField]
	private Color m_magicArrowEndColor;

	[SerializeField]
	private Color m_magicArrowStartColorBraking;

	[SerializeField]
	private Color m_magicArrowEndColorBraking;

	[SerializeField]
	private Color m_magicArrowGhostTakeoverStartColor;

	[SerializeField]
	private Color m_magicArrowGhostTakeoverEndColor;

	/// <summary>
	/// Cap on the arrow length (its x scale) when not braking, and also under ghost control;
	/// m_maximumLengthReverse is the tighter cap used while braking, reversing or force-braking.
	/// </summary>
	[SerializeField]
	private float m_maximumLength = 20f;

	[SerializeField]
	private float m_maximumLengthReverse = 15f;

	[SerializeField]
	private Material m_targetMaterial;

	private MeshRenderer m_meshRenderer;

	private CarLap m_lapMonitor;

	/// <summary>
	/// Running texture scroll; SetArrow adds to it by car speed on each call and nothing here
	/// resets it, so the pattern keeps sliding along the arrow.
	/// </summary>
	private float m_textureOffset;

	private bool m_speedAssistEnabled;

	/// <summary>
	/// Multiplier on the start colour's alpha in SetMagicArrowData; 1 leaves it unchanged.
	/// </summary>
	private float m_alpha = 1f;

	private bool m_ghostControl;

	public CarLap LapMonitor
	{
		get
		{
			return this.m_lapMonitor;
		}
		set
		{
			this.m_lapMonitor = value;
		}
	}

	public bool ArrowVisibility
	{
		get
		{
			// Reports false until Start has added the renderer.
			return !(this.m_meshRenderer == null) && this.m_meshRenderer.enabled;
		}
		set
		{
			// OnEnable runs before Start in Unity, so its first call lands here with no renderer
			// and does nothing; the newly added renderer starts enabled anyway.
			if (this.m_meshRenderer != null)
			{
				this.m_meshRenderer.enabled = value;
			}
		}
	}

	public bool SpeedAssistEnabled
	{
		get
		{
			return this.m_speedAssistEnabled;
		}
		set
		{
			this.m_speedAssistEnabled = value;
		}
	}

	public float Alpha
	{
		get
		{
			return this.m_alpha;
		}
		set
		{
			this.m_alpha = value;
		}
	}

	public bool GhostControl
	{
		get
		{
			return this.m_ghostControl;
		}
		set
		{
			this.m_ghostControl = value;
		}
	}

	private void Start()
	{
		this.m_meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
		MeshFilter meshFilter = base.gameObject.AddComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		// Sixteen cross-sections of two vertices each run along local x from 0 to 1, at height
		// 0.1, so scaling x later sets the arrow's length.
		Vector3[] vertices = new Vector3[32];
		Vector2[] uv = new Vector2[32];
		Color[] colors = new Color[32];
		for (int j = 0; j < 16; j++)
		{
			float d;
			// Half-width narrows from 0.75 at the base to 0.5 at the tip, e.g. j = 15 gives
			// alongArrow 1 and z = ±0.5.
			float alongArrow = d = (float)j / 15f;
			vertices[j * 2] = new Vector3(alongArrow, 0.1f, Mathf.Lerp(0.75f, 0.5f, alongArrow));
			vertices[j * 2 + 1] = new Vector3(alongArrow, 0.1f, -Mathf.Lerp(0.75f, 0.5f, alongArrow));
			uv[j * 2] = new Vector2(alongArrow, 0f);
			uv[j * 2 + 1] = new Vector2(alongArrow, 1f);
			// Vertex colours: the first section is clear, the second full white, then j = 2..15
			// fade back to clear, e.g. j = 8 gives d = 6/13 ≈ 0.46.
			if (j == 0)
			{
				colors[j * 2] = Color.clear;
				colors[j * 2 + 1] = Color.clear;
			}
			else if (j == 1)
			{
				colors[j * 2] = Color.white;
				colors[j * 2 + 1] = Color.white;
			}
			else
			{
				d = (float)(j - 2) / 13f;
				colors[j * 2] = Color.Lerp(Color.white, Color.clear, d);
				colors[j * 2 + 1] = Color.Lerp(Color.white, Color.clear, d);
			}
		}
		// Two triangles per gap between neighbouring sections: 15 gaps × 6 indices = 90.
		int[] triangles = new int[90];
		for (int i = 0; i < 15; i++)
		{
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 2;
			triangles[i * 6 + 2] = i * 2 + 1;
			triangles[i * 6 + 3] = i * 2 + 1;
			triangles[i * 6 + 4] = i * 2 + 2;
			triangles[i * 6 + 5] = i * 2 + 3;
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		this.m_meshRenderer.castShadows = false;
		this.m_meshRenderer.receiveShadows = false;
		// Later writes go through .material, which Unity turns into a per-renderer instance, so
		// the offsets and colours set per arrow leave m_targetMaterial untouched.
		this.m_meshRenderer.material = this.m_targetMaterial;
	}

	private void OnEnable()
	{
		this.ArrowVisibility = true;
	}

	private void OnDisable()
	{
		this.ArrowVisibility = false;
	}

	private void SetMagicArrowData(Color startColor, Color endColor, Vector3 direction, float size)
	{
		// Tip lies size units along direction, lifted by 4% of size along this object's up, e.g.
		// size 10 lifts it 0.4.
		Vector3 arrowTip = base.transform.position + direction * size + base.transform.up * size * 0.04f;
		float z = Mathf.Atan2(arrowTip.y - base.transform.position.y, size) * Mathf.Rad2Deg;
		// Yaw comes from the tip's x/z offset; 90 is subtracted because the mesh runs along local
		// +x rather than +z, while z above gives the upward pitch.
		float y = Mathf.Atan2(arrowTip.x - base.transform.position.x, arrowTip.z - base.transform.position.z) * Mathf.Rad2Deg - 90f;
		base.transform.eulerAngles = new Vector3(0f, y, z);
		base.transform.localScale = new Vector3(size, 1f, 1f);
		this.m_meshRenderer.material.mainTextureOffset = new Vector2(-this.m_textureOffset, 0f);
		// Tiling grows with length so the pattern keeps its spacing, e.g. size 20 repeats the
		// texture 10 times.
		this.m_meshRenderer.material.mainTextureScale = new Vector2(size * 0.5f, 1f);
		// startColor is a struct parameter, so this scales only the local copy, not the serialized
		// colour.
		startColor.a *= this.m_alpha;
		this.m_meshRenderer.material.color = startColor;
	}

	/// <summary>
	/// Projects drivingPoint onto the lap spline's tangent at the car's current progress (direction
	/// taken toward the point 1 unit further on) and pulls its height toward that track point. Only
	/// upward moves happen: the blend is (trackY − drivingY) × 0.3 clamped to 0..1, so a point 2
	/// below moves 60% of the way, one 3.34 or more below snaps to it, and one above is left alone.
	/// Needs LapMonitor to be set.
	/// </summary>
	private Vector3 CalculateArrowOriginPoint(Vector3 drivingPoint)
	{
		float d = this.m_lapMonitor.GetNormalizedProgress() * this.m_lapMonitor.Waypoints.SplineLength;
		int splineIndex;
		Vector3 splinePoint = this.m_lapMonitor.Waypoints.GetSplinePoint(d, out splineIndex);
		Vector3 normalized = (this.m_lapMonitor.Waypoints.GetSplinePoint(d + 1f, out splineIndex) - splinePoint).normalized;
		float alongTrack = Vector3.Dot(drivingPoint - splinePoint, normalized);
		Vector3 trackPoint = splinePoint + normalized * alongTrack;
		drivingPoint.y = Mathf.Lerp(drivingPoint.y, trackPoint.y, Mathf.Clamp01((trackPoint.y - drivingPoint.y) * 0.3f));
		return drivingPoint;
	}

	/// <summary>
	/// v1norm is the arrow direction and v1mag its wanted length, capped here before it is used as
	/// the arrow's scale.
	/// </summary>
	public void SetArrow(Vector3 drivingPoint, bool reverseAction, bool accelerateAction, bool brakeAction, bool forceAssistBrake, bool kersAction, float carSpeed, Vector3 v1norm, float v1mag)
	{
		Color color = Color.clear;
		Color endColor = Color.clear;
		// Ghost control takes precedence: its colours and the normal cap apply whatever the input
		// flags are.
		if (this.GhostControl)
		{
			v1mag = Mathf.Min(v1mag, this.m_maximumLength);
			color = this.m_magicArrowGhostTakeoverStartColor;
			endColor = this.m_magicArrowGhostTakeoverEndColor;
		}
		else
		{
			color = ((!this.m_speedAssistEnabled) ? this.m_magicArrowStartColor : this.m_magicArrowStartColorAssisted);
			endColor = this.m_magicArrowEndColor;
			// Any braking input overrides the assisted start colour and switches to the shorter
			// reverse cap.
			if (reverseAction || brakeAction || forceAssistBrake)
			{
				color = this.m_magicArrowStartColorBraking;
				endColor = this.m_magicArrowEndColorBraking;
				v1mag = Mathf.Min(v1mag, this.m_maximumLengthReverse);
			}
			else
			{
				v1mag = Mathf.Min(v1mag, this.m_maximumLength);
			}
		}
		// Scroll grows by 3% of carSpeed per second, e.g. speed 50 moves it 1.5 texture widths a
		// second.
		this.m_textureOffset += carSpeed * 0.03f * Time.deltaTime;
		this.SetMagicArrowData(color, endColor, v1norm, v1mag);
	}
}
