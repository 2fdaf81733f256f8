/*
 * Parses vector text such as "(1.5, 2)": it removes the outer parentheses and all spaces, then
 * fills components in order from the comma-separated parts.
 */
using System;
using UnityEngine;

namespace HSMEditor
{
	public static class Helpers
	{
		public static Vector2 ConvertVector2FromString(string vec2AsString)
		{
			string text = vec2AsString.Trim(new char[]
			{
				'(',
				')'
			});
			text = text.Replace(" ", string.Empty);
			string[] array = text.Split(new char[]
			{
				','
			});
			// Components without a part stay 0, so "3" gives (3, 0).
			Vector2 result = default(Vector2);
			int count = Mathf.Min(array.Length, 4);
			for (int i = 0; i < count; i++)
			{
				result[i] = float.Parse(array[i]);
			}
			return result;
		}
	}
}
