using System.Collections.Generic;

/// <summary>
/// One triggered effect and the controllers it started. It is done once all of them are.
/// </summary>
public class EffectInstance
{
    private readonly List<EffectController> m_controllers = new List<EffectController>();

    public List<EffectController> Controllers { get { return m_controllers; } }

    public bool IsDone
    {
        get
        {
            foreach (var controller in m_controllers)
            {
                if (!controller.IsDone)
                    return false;
            }
            return true;
        }
    }
}
