using UnityEngine;

/// <summary>
/// This script makes it possible for an object to stretch to always match the full size of the parent.
/// For example: to create a background for a window that sizes itself to match the size of the window.
/// </summary>
[AddComponentMenu("NGUICodies/UI/PixelStretch")]
[ExecuteInEditMode]
public class UIPixelStretch : MonoBehaviour
{
	/// <summary>
	/// Stretching style.
	/// </summary>

	public UIStretch.Style style = UIStretch.Style.None;

	/// <summary>
	/// Extra size, in pixels.
	/// </summary>

	public Vector2 m_pixelSizeDifference = Vector2.zero;

	Transform mTrans;
	Animation mAnim;
	Rect mRect;
	UIRoot mRoot;

	void Awake () { mAnim = animation; mRect = new Rect(); mTrans = transform; }
	void Start () { mRoot = NGUITools.FindInParents<UIRoot>(gameObject); }

	/// <summary>
	/// mRoot comes from Start, so a UIRoot parent must exist whenever style is not None.
	/// </summary>
	void Update ()
	{
		// Don't do anything if the object is animated
		if (mAnim != null && mAnim.isPlaying) return;

		if (style != UIStretch.Style.None)
		{
			float overflow_width  = Utilities.NGUIWidth;
			float overflow_height = 768.0f;

			// Scales the pixel difference to the root height, e.g. activeHeight 1536 / 768 = 2, so
			// a difference of 10 becomes 20 units.
			float resolutionScaler = mRoot.activeHeight / overflow_height;

			Vector3 scale = mTrans.localScale;
			if (style == UIStretch.Style.Both || style == UIStretch.Style.Horizontal)
			{
				scale.x = m_pixelSizeDifference.x * resolutionScaler + overflow_width;
			}

			if (style == UIStretch.Style.Both || style == UIStretch.Style.Vertical)
			{
				scale.y = m_pixelSizeDifference.y * resolutionScaler + overflow_height;
			}

			// Assigns only on change, so the transform is left alone on idle frames.
			if (mTrans.localScale != scale) mTrans.localScale = scale;
		}
	}
}
