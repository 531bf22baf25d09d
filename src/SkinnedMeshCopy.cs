/*
 * Retargets this SkinnedMeshRenderer onto another renderer's skeleton. Copy replaces each current
 * bone with the same-named transform found under the source's root bone, keeping slot order, then
 * copies the source's local bounds and root bone.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedMeshCopy : MonoBehaviour
{
	[SerializeField]
	private SkinnedMeshRenderer m_copyFrom;

	private SkinnedMeshRenderer CopyFrom
	{
		get { return m_copyFrom; }
	}

	private SkinnedMeshRenderer CopyTo
	{
		get { return GetComponent<SkinnedMeshRenderer>(); }
	}

	public void Copy()
	{
		SkinnedMeshRenderer copyFrom = CopyFrom;
		SkinnedMeshRenderer copyTo = CopyTo;

		List<Transform> bones = new List<Transform>();
		for (int i = 0; i < copyTo.bones.Length; ++i)
		{
			// Names come from the existing bones, so the array must already be filled, and a null
			// entry throws here.
			string boneName = copyTo.bones[i].name;
			Transform foundBone = ObjectUtils.FindChild(copyFrom.rootBone, boneName);
			bones.Add(foundBone);
		}

		copyTo.bones = bones.ToArray();
		copyTo.localBounds = copyFrom.localBounds;
		copyTo.rootBone = copyFrom.rootBone;
	}
}
