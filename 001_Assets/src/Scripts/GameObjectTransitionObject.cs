/*
 * Cross-fades between two GameObjects by writing an alpha to the _Color and _TintColor of every
 * material under them, fading the current one out as the next fades in. Stepping forward or back
 * shifts the pair, deactivating the object that leaves it and bringing the new one in at zero
 * alpha.
 */
using UnityEngine;

public class GameObjectTransitionObject : MultistepKeyframeCurve<GameObject>, IMultistepKeyframeGameObject<GameObject>
{	
	private GameObject m_current;
	private GameObject m_next;
	
	private float m_prevAmout;

	public bool m_debug;
	
	public override void Start()
	{
		base.Start();
		// set each object initially off
		foreach (GameObject obj in m_dataObjects)
		{
			if (obj != null)
			{
				obj.SetActive(false);
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void Blend(float amount) 
	{
		// An amount of 0.3 gives the current object alpha 0.7 and the next 0.3.
		SetAlpha(m_current, 1f - amount);

		SetAlpha(m_next, amount);

		m_prevAmout = amount;
	}

	public void SetAlpha(GameObject obj, float f)
	{
		if (obj == null)
		{
			return;
		}

		// An object is activated once its alpha passes 0.01 but never deactivated here; materials
		// with neither color property are left as they are.
		if ((!obj.activeSelf) && (f > 0.01f) )
		{
			obj.SetActive(true);
		}

		Renderer[] renderers = obj.transform.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			foreach (Material m in r.materials)
			{
			    if (m.HasProperty("_Color"))
			    {
				    Color c = m.color;
				    c.a = f;
				    m.color = c;
			    }
			    
			    if (m.HasProperty("_TintColor"))
			    {
				    Color tc = m.GetColor("_TintColor");
				    tc.a = f;
				    m.SetColor("_TintColor", tc);
			    }
            }
		}	
	}
	
	public override void SetNextObject(GameObject go)
	{
        // The outgoing current leaves the pair, so it is hidden before the shift.
        if (m_current != null)
        {
            m_current.SetActive(false);
        }
		m_current = m_next;
		m_next = go;

        if (m_current != null)
        {
		    m_current.SetActive(true);
        }
        
		if (m_next != null)
		{
			m_next.SetActive(true);
			SetAlpha(m_next, 0f);
		}
	}

	public override void SetPrevObject(GameObject go)
	{
        // Mirrors the forward step: the outgoing next is hidden and the new current fades in from
        // zero.
        if (m_next != null)
        {
            m_next.SetActive(false);
        }
		m_next = m_current;
		m_current = go;

        if (m_current != null)
        {
		    m_current.SetActive(true);
		    SetAlpha(m_current, 0f);
        }

		if (m_next != null)
		{
			m_next.SetActive(true);
		}
	}
}
