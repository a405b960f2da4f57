/*
 * Pushes objects along a horizontal water current. Each physics step, a colliding
 * ISurfaceCurrentResponder is told it is in the current, and on exit that it has left; it can then
 * ask for the speed at its position. GetWaterSpeed blends the per-type surface speed toward
 * neighbouring types near the left and right edges, fades it in the deep part and signs it by
 * direction. Start first snaps the trigger to the water level.
 */
using UnityEngine;

public class SurfaceCurrentTrigger : TriggerBase 
{
	[SerializeField]
	private SurfaceWaterType m_waterType;
	
	[SerializeField]
	private bool m_leftTransition;
	[SerializeField]
	private SurfaceWaterType m_leftTransitionWaterType;

	[SerializeField]
	private bool m_rightTransition;	
	[SerializeField]
	private SurfaceWaterType m_rightTransitionWaterType;	
	
	[SerializeField]
	private GameDirection m_waterDirection;
	
	[SerializeField]
	private Transform m_waterLevel;

	[SerializeField]
	private float m_depthGradient = 0.5f;

	[SerializeField]
	private float m_leftTransitionPct = 0.20f;

	[SerializeField]
	private float m_rightTransitionPct = 0.20f;
	
	private Color m_depthColor = new Color(0f, 1f, 1f, 0.5f);
	private Color m_transColor = new Color(0.1f,0.4f,0.2f, 0.45f);
	
	protected override void Start()
	{
		base.Start();
		
		// Without a water level, both the snap and the gradient clamp below are skipped.
		if (m_waterLevel == null)
		{
			Logging.LogWarning("Surface current trigger has no water level");
			return; 
		}
	
		// With the gradient in 0..1, the fade divisor 1 - m_depthGradient is zero only when the
		// fade branch is unreachable.
		m_depthGradient = Mathf.Clamp01(m_depthGradient);

		Vector3 newPosition = transform.position;
		// Subtracting half the collider height puts the top of a collider centred on the transform
		// at the water surface.
		newPosition.y = m_waterLevel.position.y - this.collider.bounds.size.y * 0.5f;
		transform.position = newPosition;

	}
	
	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.0f, 0.0f, 1.0f, 0.4f);
	}

	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
		
		if (m_skippedActor) return;

		// This runs on every step the collider stays inside, so responders receive
		// OnCurrentEntered repeatedly, not just once.
		ISurfaceCurrentResponder responder = other.GetComponent(typeof(ISurfaceCurrentResponder)) as ISurfaceCurrentResponder;
		if (responder != null)
		{
			responder.OnCurrentEntered(this);
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		
		if (m_skippedActor) return;

		ISurfaceCurrentResponder responder = other.GetComponent(typeof(ISurfaceCurrentResponder)) as ISurfaceCurrentResponder;
		if (responder != null)
		{
			responder.OnCurrentExited(this);
		}

	}
	
	public bool IsPointInCurrent(Vector3 responderPosition)
	{
		float xPercentage = GetTraversalPercentage(responderPosition.x);
		float yPercentage = GetVerticalTraversalPercentage(responderPosition.y);
		// The point is inside only when both ratios lie in 0..1 inclusive.
		return (xPercentage >= 0 && xPercentage <= 1f && yPercentage >= 0 && yPercentage <= 1);
	}
	
	public float GetWaterSpeed(Vector3 responderPosition)
	{
		float speed = 0.0f;
		float xPercentage = GetTraversalPercentage(responderPosition.x);
		
		// clamp between 0 and 1
		xPercentage = Mathf.Clamp01(xPercentage);
		
		// The water type's integer value indexes the shared speed table, so the table order must
		// follow the enum.
		float mainSurfaceSpeed = GameObjectSingleton<GamestateManager>.Instance.m_waterSurfaceSpeeds[(int) m_waterType];
		
		// Find the current speed of the water
		if (m_leftTransition && xPercentage < m_leftTransitionPct)
		{
			float leftSurfaceSpeed = GameObjectSingleton<GamestateManager>.Instance.m_waterSurfaceSpeeds[(int) m_leftTransitionWaterType];
			
			// With a 0.2 transition, x 0.1 gives t 0.5, halfway between the left type's speed and
			// the main speed.
			speed = Mathf.Lerp(leftSurfaceSpeed, mainSurfaceSpeed, xPercentage / m_leftTransitionPct);
		}
		else if (m_rightTransition && xPercentage > m_rightTransitionPct)
		{
			float rightSurfaceSpeed = GameObjectSingleton<GamestateManager>.Instance.m_waterSurfaceSpeeds[(int) m_rightTransitionWaterType];
			
			float adjPercentage = xPercentage - (1.0f - m_rightTransitionPct);
			speed = Mathf.Lerp(mainSurfaceSpeed, rightSurfaceSpeed, adjPercentage / m_rightTransitionPct);
		}
		else
		{
			speed = mainSurfaceSpeed;
		}
		
		float depthPercent = GetVerticalTraversalPercentage(responderPosition.y);
		
		depthPercent = 1f - Mathf.Clamp01(depthPercent);
		
		if (depthPercent > m_depthGradient)
		{			
			// Example: gradient 0.5 and depthPercent 0.75 give t = 0.25 / 0.5 = 0.5, which halves
			// the speed; depthPercent 1 stops the current.
			speed = Mathf.Lerp(speed, 0, (depthPercent - m_depthGradient) / (1.0f - m_depthGradient));
		}

			
		// Finally respect the direction
		return speed * ((m_waterDirection == GameDirection.Right) ? 1.0f : -1.0f);
	}
	
	public void ToggleWaterDirection()
	{
		m_waterDirection = (m_waterDirection == GameDirection.Right) ? GameDirection.Left : GameDirection.Right;
	}
	
	public void SetWaterDirection(GameDirection dir)
	{
		m_waterDirection = dir;
	}

	public Transform WaterLevel
	{
		get { return m_waterLevel; }
	}
	
	string GetIconName(SurfaceWaterType type)
	{
		switch(type)
		{
		case SurfaceWaterType.Placid:
			return "icons_placid";
		case SurfaceWaterType.Swift:
			return "icons_swift";
		case SurfaceWaterType.Rapids:
			return "icons_rapids";
		default:
			break;
		}
	
		return string.Empty;
	
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Gizmos.DrawIcon(transform.position, GetIconName(m_waterType));
		
		// Drawing in local space turns the unit cubes below into the transform's scaled box.
		Gizmos.matrix = transform.localToWorldMatrix;

		// Draw overlays
		Collider[] colliders = gameObject.GetComponents<Collider>();
		Collider firstCollider = colliders.Length > 0 ? colliders[0] : null;
		switch(m_shape)
		{
		case TriggerShape.Box:
			BoxCollider boxCollider = firstCollider as BoxCollider;
			if (boxCollider != null)
			{
				Gizmos.color = m_depthColor;
				float invGradient = 1.0f - m_depthGradient;
				
				Vector3 boundsSize = new Vector3(1.0f, invGradient, 1.0f);			
				// A gradient of 0.5 gives a cube 0.5 high centred at -0.25, covering the lower
				// half of the unit box.
				Vector3 depthCenter = new Vector3(0.0f, -(1.0f - invGradient) * 0.5f, 0.0f);
				Gizmos.DrawCube(depthCenter, boundsSize);

				Gizmos.color = m_transColor;
				if (m_leftTransition)
				{
					boundsSize = new Vector3(m_leftTransitionPct, 1.0f, 1.0f);					
					
					// The centre offset puts the strip flush against the box's left face; the
					// right strip mirrors it.
					Vector3 boundsCenter = new Vector3(-(1.0f - m_leftTransitionPct) * 0.5f, 0.0f, 0.0f);

					Gizmos.DrawCube(boundsCenter, boundsSize);
					Gizmos.DrawIcon(transform.TransformPoint(boundsCenter), GetIconName(m_leftTransitionWaterType));
				}
			
				if (m_rightTransition)
				{
					boundsSize = new Vector3(m_rightTransitionPct, 1.0f, 1.0f);				
					
					Vector3 boundsCenter = new Vector3((1.0f - m_rightTransitionPct) * 0.5f, 0.0f, 0.0f);

					Gizmos.DrawCube(boundsCenter, boundsSize);
					Gizmos.DrawIcon(transform.TransformPoint(boundsCenter), GetIconName(m_rightTransitionWaterType));
				}
				
			}
			break;
		default:
			break;
		}
		
		// Restored so that later gizmo drawing is not offset by this transform.
		Gizmos.matrix = Matrix4x4.identity;
	}
}
