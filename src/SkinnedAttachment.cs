/*
 * Rebinds this object's SkinnedMeshRenderer to another skeleton by looking up transforms by name
 * under a given root. RemapBones sets the root bone from m_rootName and rebuilds the bones array
 * from m_boneNames.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedAttachment : MonoBehaviour
{
	[SerializeField]
	private string m_rootName;

	[SerializeField]
	private string[] m_boneNames;

	private SkinnedMeshRenderer m_skinnedAttach;

	private static Transform FindBone(Transform root, string boneName)
	{
		return ObjectUtils.FindChild(root, boneName);
	}

	public void RemapBones(Transform root)
	{
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();

		skinnedMeshRenderer.rootBone = FindBone(root, m_rootName);

		// Name i becomes bone slot i, so m_boneNames must follow the order the mesh's bone weights
		// index.
		Transform[] bones = new Transform[m_boneNames.Length];
		for (int i = 0; i < m_boneNames.Length; ++i)
		{
			bones[i] = FindBone(root, m_boneNames[i]);
		}

		skinnedMeshRenderer.bones = bones;
	}
}
