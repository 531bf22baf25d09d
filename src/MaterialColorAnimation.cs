using UnityEngine;

/// <summary>
/// One colour property of a material and the gradient it is driven along.
/// </summary>
[System.Serializable]
public class MaterialColorAnimation
{
    [SerializeField] private string m_propertyName;
    [SerializeField] private Gradient m_gradient;

    public string PropertyName { get { return m_propertyName; } }
    public Gradient Gradient { get { return m_gradient; } set { m_gradient = value; } }
}
