using System;
using UnityEngine;

public static class UnityHierarchyTraversal
{
	// visits the root and every transform below it, parents before children
	public static void DepthFirstAllEntities(Transform root, Action<Transform> visit)
	{
		visit(root);
		foreach (Transform child in root)
		{
			DepthFirstAllEntities(child, visit);
		}
	}

	// as DepthFirstAllEntities, but does not go below a transform for which visit returns true
	public static void DepthFirstPreRecurseNoDeeper(Transform root, Func<Transform, bool> visit)
	{
		if (!visit(root))
		{
			foreach (Transform child in root)
			{
				DepthFirstPreRecurseNoDeeper(child, visit);
			}
		}
	}

	// returns the first transform, parents before children, for which match returns true
	public static Transform DepthFirstPreRecurseFind(Transform root, Func<Transform, bool> match)
	{
		if (match(root))
		{
			return root;
		}
		foreach (Transform child in root)
		{
			Transform found = DepthFirstPreRecurseFind(child, match);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
