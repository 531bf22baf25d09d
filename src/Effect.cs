using UnityEngine;

/// <summary>
/// A named effect: each attachment spawns its prefab at a model's attach node.
/// </summary>
[System.Serializable]
public class Effect
{
    [System.Serializable]
    public class Attachment
    {
        public string attachNode;
        public GameObject prefab;
    }

    public string name;
    public Attachment[] attachments;
}
