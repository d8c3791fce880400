using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Questions about the scene tree: the chain of parents of an object, and which of two UI objects
/// is drawn in front (later in the tree's order: a later sibling, a later root, or a child over its parent).
/// </summary>
public static class HierarchyHelper
{
	/// <summary>
	/// From the root down to the transform itself.
	/// </summary>
	public static Transform[] GetAllParents(Transform transform)
	{
		var chain = new List<Transform>();
		for (var current = transform; current != null; current = current.parent)
		{
			chain.Insert(0, current);
		}
		return chain.ToArray();
	}

	public static bool IsInFrontOf(GameObject front, GameObject back)
	{
		if (front == null || back == null || front == back)
		{
			return false;
		}
		var frontChain = GetAllParents(front.transform);
		var backChain = GetAllParents(back.transform);
		int i = 0;
		while (i < frontChain.Length && i < backChain.Length && frontChain[i] == backChain[i])
		{
			i++;
		}
		if (i == backChain.Length)
		{
			return true;
		}
		if (i == frontChain.Length)
		{
			return false;
		}
		return frontChain[i].GetSiblingIndex() > backChain[i].GetSiblingIndex();
	}
}
