using UnityEngine;

/// <summary>
/// On a character: the components (and optionally the renderers) that the GameObjectDisabler must leave enabled
/// </summary>
public class OptimizeComponentExemption : MonoBehaviour
{
	public Component[] m_exemptComponents = new Component[0];
	public bool m_exemptRenderers = false;

	public bool ExemptRenderers
	{
		get { return m_exemptRenderers; }
	}

	public bool ComponentIsExempt(Component component)
	{
		for (int i = 0; i < m_exemptComponents.Length; i++)
		{
			if (m_exemptComponents[i] == component)
			{
				return true;
			}
		}
		return false;
	}
}
