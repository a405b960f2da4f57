/*
 * Blends the scene ambient light between a previous and a next color by the amount the base
 * MultistepKeyframeCurve passes to Blend. It writes the result to RenderSettings each frame unless
 * the zone suspends time-of-day effects.
 */
using UnityEngine;

public class AmbientLightTransitions : MultistepKeyframeCurve<Color>, IMultistepKeyframeGameObject<Color> {

	private Color m_prevColor;
	private Color m_nextColor;
	private Color m_currColor;

	public override void Start()
	{
		m_prevColor = Color.white;
		m_nextColor = Color.white;
		base.Start();
	}

	public override void Update()
	{
		Zone z = ZoneManager.Instance.ActiveZoneObject;
		if(z == null)
			return;

		EnvironmentManager envM = z.EnvironmentManager;
		if(envM == null)
		{
			Logging.LogError("No EnvironmentManager found");
			return;
		}
		
		//Apply the blended ambient light unless time of day effects are suspended
		if(!envM.SuspendTimeOfDayEffects)
		{
			RenderSettings.ambientLight = m_currColor;

		}
		base.Update ();
	}
	
	public override void Blend (float amount)
	{

		m_currColor = Color.Lerp(m_prevColor, m_nextColor, amount);
	}

	/// <summary>
	/// The old next color becomes the previous one, so the following blend starts from where the
	/// last step ended.
	/// </summary>
	public override void SetNextObject(Color c)
	{
		m_prevColor = m_nextColor;
		m_nextColor = c;
	
	}
	
	public override void SetPrevObject(Color c)
	{
		m_nextColor = m_prevColor;
		m_prevColor = c;
		
	}
		
	
}
