using System.Text.RegularExpressions;
using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The first child at any depth (depth first) whose name matches the pattern, or null.
	/// </summary>
	public static Transform FindChildByRegex(this Transform parent, string pattern)
	{
		foreach (Transform child in parent)
		{
			Transform found = Regex.IsMatch(child.name, pattern) ? child : child.FindChildByRegex(pattern);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
