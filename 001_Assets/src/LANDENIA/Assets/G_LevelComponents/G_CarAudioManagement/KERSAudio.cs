/*
 * Starts the KERS effect on this object when the assigned car physics begins using KERS and stops
 * it when use ends, checking once per LateUpdate.
 */
using UnityEngine;

public class KERSAudio : MonoBehaviour
{
	#region Variables

	private bool m_kersOn = false;

	#endregion

	#region Properties

	public CarPhysicsNew CarPhysics { private get; set; }

	public bool KERSOn
	{
		get
		{
			if(CarPhysics != null && CarPhysics.UsingKERS)
			{
				return true;
			}
			return false;
		}
	}

	#endregion

	#region MonoBehaviours

	void LateUpdate()
	{
		if(m_kersOn != KERSOn)
		{
			if(KERSOn)
			{
				AudioManager.PlaySound("SpecialFX/KERS", gameObject);
			}
			else
			{
				AudioManager.StopSound("SpecialFX/KERS", gameObject);
			}
			m_kersOn = KERSOn;
		}
	}

	#endregion
}
