using UnityEngine;
using System.Collections.Generic;

public static class ObjectUtils
{
	/// <summary>
	/// The root itself or its first descendant of that name, depth first; null when there is none.
	/// </summary>
	public static Transform FindChild(Transform a_root, string a_name)
	{
		if(a_root.name == a_name)
		{
			return a_root;
		}

		for(int i = 0; i < a_root.childCount; ++i)
		{
			Transform found = FindChild(a_root.GetChild(i), a_name);
			if(found != null)
			{
				return found;
			}
		}

		return null;
	}

	/// <summary>
	/// True when the child itself or any of its ancestors is the parent.
	/// </summary>
	public static bool HasParent(Transform a_child, Transform a_parent)
	{
		for(Transform t = a_child; t != null; t = t.parent)
		{
			if(t == a_parent)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The T components of every descendant, not of the transform itself.
	/// </summary>
	public static List<T> GetChildrenRecursive<T>(this Transform a_transform)
	{
		List<T> found = new List<T>();
		for(int i = 0; i < a_transform.childCount; ++i)
		{
			Transform child = a_transform.GetChild(i);
			found.AddRange(child.GetComponents<T>());
			found.AddRange(child.GetChildrenRecursive<T>());
		}

		return found;
	}
}
