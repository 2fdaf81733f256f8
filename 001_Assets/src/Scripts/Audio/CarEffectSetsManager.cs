/*
 * A scene-wide lookup of effect sets and wobble sets by key. The lists are filled in the
 * Inspector, and CarExhaust finds this object at Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CarEffectSetsManager : MonoBehaviour
{
	[SerializeField]
	private List<CarEffectSet> m_effectSets;
	[SerializeField]
	private List<CarWobbleSet> m_wobbleSets;

	public CarEffectSet GetEffectSet(CarEffectSetKey key)
	{
		// With duplicate keys the first listed set wins. With no match, an assertion is raised and
		// null is returned; the wobble lookup below behaves the same way.
		CarEffectSet toReturn = m_effectSets.FirstOrDefault(cec => cec.Key == key);
		DebugUtils.Assert(toReturn != null, string.Format("No EffectSet was found with the key {0}", key.ToString()));
		return toReturn;
	}

	public CarWobbleSet GetWobbleSet(CarWobblesSetKey key)
	{
		CarWobbleSet toReturn = m_wobbleSets.FirstOrDefault(ws => ws.Key == key);
		DebugUtils.Assert(toReturn != null, string.Format("No EffectSet was found with the key {0}", key.ToString()));
		return toReturn;
	}

}
