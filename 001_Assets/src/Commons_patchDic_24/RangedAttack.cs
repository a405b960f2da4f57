/*
 * Aims and fires ballistic projectiles at one target on a repeating, randomized cycle. Update
 * resolves and caches the target, waits out a fire delay, then runs an acquire phase; when that
 * phase ends, it sets the animator's Shoot flag. Fire spawns the projectile and solves for the
 * time of impact under gravity and the target's velocity. It then adds random vertical error and
 * restarts the acquire timer to lower the barrel. LateUpdate bends the pitch bone toward the
 * target while acquiring and back to zero after a shot, with m_hasFired and m_isAcquiring deciding
 * the phase.
 */
using System;
using UnityEngine;

//--------------------------------------------------
// RangedAttack
//--------------------------------------------------
public class RangedAttack : MonoBehaviour
{
	// enemy ammo
	public Projectile m_ammunition;
	/// <summary>
	/// Clamped to 0..1 in Fire; 1 aims exactly, 0 allows the ammunition's full m_maxAccuracyError.
	/// </summary>
	public float m_accuracy = 0.5f;
	public float m_maxTargetingPitch = 60f;
	public float m_minTargetingPitch = -30f;
	/// <summary>
	/// Seconds used both to raise the barrel before a shot and to lower it afterward.
	/// </summary>
	public float m_targetAcquireTime = 0.6f;
	
	// target info
	public ActorType m_targetType;
	/// <summary>
	/// Used as the target only when m_targetType is ActorType.Other.
	/// </summary>
	public GameObject m_otherTargetObject;
	
	public Transform m_weaponTip;
	/// <summary>
	/// Its local Euler y is overwritten every LateUpdate while acquiring.
	/// </summary>
	public Transform m_targetingPitchBone;
	
	/// <summary>
	/// Supplies the target velocity in Fire; m_target is the point actually aimed at.
	/// </summary>
	private GameObject m_targetActor;
	private Transform m_target;
	
	// timers
	private Timer m_fireTimer;
	private Timer m_acquireTimer;
	/// <summary>
	/// Rerolled by StartFireDelay for each cycle.
	/// </summary>
	private float m_currentFireDelay;
	
	// actual state
	private bool m_isAttacking;
	private bool m_hasFired = false;
	private bool m_isAcquiring = false;
	
	// components
	private CharacterAnimBase m_animCtrl;
	
	//--------------------------------------------------
	private void Start()
	{
		m_fireTimer = new Timer();
		m_acquireTimer = new Timer();
		m_animCtrl = GetComponent<CharacterAnimBase>();
		// Going through the property stops the fire timer, so no cycle runs until Attacking is set
		// true.
		Attacking = false;
	}

	//--------------------------------------------------
	private void Update()
	{
		// Nothing happens until a target resolves; GetTarget also fails while no GamestateManager
		// exists.
		if(!GetTarget())
		{
			return;
		}

		// check for when to fire
		if(m_fireTimer.IsRunElapsed(m_currentFireDelay))
		{
			// The fire delay is over, so reset to the raising phase and hand timing to the acquire
			// timer; stopping the fire timer keeps this branch from repeating.
			m_hasFired = false;
			m_isAcquiring = true;
			m_acquireTimer.StartTiming();
			m_fireTimer.StopTiming();
		}
		
		// check for if done acquiring
		if(m_acquireTimer.IsRunElapsed(m_targetAcquireTime))
		{
			// The acquire timer ends twice per cycle: after raising, m_hasFired is false and Shoot
			// is set; after Fire restarts it for lowering, the pitch override ends.
			if(m_hasFired)
			{
				m_isAcquiring = false;
			}
			else
			{
				m_animCtrl.SetAnimFlag("Shoot", true); // hard-coded bad design
			}
			m_acquireTimer.StopTiming();
		}
	}
	
	//--------------------------------------------------
	private void LateUpdate()
	{
		// adjust pitch
		if(m_isAttacking && m_target != null && m_isAcquiring)
		{
			Vector3 euler = m_targetingPitchBone.localEulerAngles;

			Vector3 direction = m_target.position - m_weaponTip.position;
			direction.Normalize();
			
			// Unsigned angle between body forward and the target direction; a dot of 0.866 gives
			// 0.524 rad, about 30°.
			float inverseCosine = Mathf.Acos(Vector3.Dot(transform.forward, direction));	
			float pitch = Mathf.Clamp(inverseCosine * Mathf.Rad2Deg, m_minTargetingPitch, m_maxTargetingPitch);
									
			// Sign depends only on height: a target above the tip makes 30° into a goal of -30.
			float goalPitch = pitch * (m_target.position.y > m_weaponTip.position.y ? -1.0f : 1.0f);
			
			// Mathf.Lerp clamps its factor to 0..1, so the bone holds the end value once the time
			// is up; 0.3s into a 0.6s raise toward -30 gives -15.
			if(!m_hasFired)
			{
				// aim
				euler.y = Mathf.Lerp(0, goalPitch, m_acquireTimer.GetElapsed() / m_targetAcquireTime);
			}
			else
			{
				// lower
				euler.y = Mathf.Lerp(goalPitch, 0, m_acquireTimer.GetElapsed() / m_targetAcquireTime);
			}
			
			// Set in LateUpdate so the pose is written after the frame's animation update.
			m_targetingPitchBone.localEulerAngles = euler;
		}
	}
	
	//--------------------------------------------------
	public void Fire()
	{
		GameObject projectile = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(m_ammunition.gameObject, m_weaponTip.position, m_weaponTip.rotation);
		Vector3 offset = m_target.position - m_weaponTip.position;
		
		Vector3 targetVelocity = Vector3.zero;
		// ActorController's velocity is preferred; otherwise VelocityAggregate's smoothed velocity
		// is used.
		ActorController targetActor = m_targetActor.GetComponent<ActorController>();
		if(targetActor != null)
		{
			targetVelocity = targetActor.velocity;
		}
		else
		{
			VelocityAggregate ag = m_targetActor.GetComponent<VelocityAggregate>();
			targetVelocity = ag.GetSmoothedVelocity();
		}

		// solve quadratic or quartic for time of impact
		MathUtils.EquationSolution solution = new MathUtils.EquationSolution();
		
		float toi = 0.0f;
		float speed = m_ammunition.m_maxSpeed;
		
		// Only an exactly zero velocity takes the quadratic.
		bool isStationary = targetVelocity.Equals(Vector3.zero);
		if(isStationary) // quadratic
		{
			// at^2 			+ bt + c = 0
			float a = 0.25f 	* Vector3.Dot(Physics.gravity, Physics.gravity);
			// With a still target only even powers of flight time remain, so the unknown is T².
			// Gravity (0,-9.81,0), offset (10,0,0) and speed 20 give a≈24.06, b=-400, c=100, roots
			// ≈0.254 and ≈16.37.
			float b = Vector3.Dot(Physics.gravity, offset) - speed * speed;
			float c = Vector3.Dot(offset, offset);
			
			MathUtils.EquationSolver.CalculateQuadratic(a, b, c, out solution);
		}
		else // quartic
		{
			// at^4 			+ bt^3 			+ ct^2 			+ dt 		+ e = 0
			float a = 0.25f 	* Vector3.Dot(Physics.gravity, Physics.gravity);
			// Here the unknown is T itself; the target's velocity adds the odd-power terms.
			float b = 			  Vector3.Dot(Physics.gravity, targetVelocity);
			float c = Vector3.Dot(Physics.gravity, offset) + Vector3.Dot(targetVelocity, targetVelocity) - speed * speed;
			float d = 2 		* Vector3.Dot(targetVelocity, offset);
			float e = Vector3.Dot(offset, offset);
		
			MathUtils.EquationSolver.CalculateQuartic(a, b, c, d, e, out solution);
		}
		
		// find smallest positive solution
		for(int i = 0; i < 4; ++i)
		{
			// While toi is zero or negative any root replaces it; once positive only a smaller
			// positive root does, so the example keeps 0.254.
			if(toi <= 0 || (solution.u[i] > 0 && solution.u[i] < toi))
			{
				toi = solution.u[i];
			}
		}
		
		// time is T² in both branches. In the example the aim point sits 0.5·9.81·0.254 ≈ 1.25
		// above the target to offset the drop.
		float time = isStationary ? toi : toi * toi;
		
		// override the projectile velocity for the quad/quar fun
		Vector3 projectilePosition = m_target.position + targetVelocity * toi - 0.5f * Physics.gravity * time;
		
		// THE INACCURACY
		Vector3 offsetDir = UnityEngine.Random.value > 0.5f ? Vector3.up : Vector3.down;
		// Error is vertical only, scaled by 1 - accuracy: accuracy 0.5 with max error 2 shifts the
		// aim by up to 1 unit.
		float offsetScalar = UnityEngine.Random.value * m_ammunition.m_maxAccuracyError;
		
		float accuracy = Mathf.Clamp01(m_accuracy);
		
		Vector3 inaccuratePosition = projectilePosition + offsetDir * offsetScalar * (1.0f - accuracy);
		Vector3 inaccurateOffset = inaccuratePosition - m_weaponTip.position;
		// Only direction is kept; speed is m_maxSpeed, the same speed used in the solve.
		inaccurateOffset.Normalize();
		
		// set velocity
		projectile.rigidbody.velocity = inaccurateOffset * m_ammunition.m_maxSpeed;
		
		
		// Switches to lowering and starts the next fire delay at once.
		m_hasFired = true;
		m_acquireTimer.StartTiming(); // lower barrel
		StartFireDelay();
	}
	
	//--------------------------------------------------
	public bool Attacking
	{
		get { return m_isAttacking; }
		set
		{
			m_isAttacking = value;
			// False stops only the fire timer; an acquire phase already running still completes.
			if(m_isAttacking)
			{
				StartFireDelay();
			}
			else
			{
				m_fireTimer.StopTiming();
			}
		}
	}
	
	//--------------------------------------------------
	private void StartFireDelay()
	{
		// Uniform in ±m_fireDelayVariance; delay 2 with variance 0.5 gives 1.5 to 2.5 seconds.
		float variance = (-1.0f + UnityEngine.Random.value * 2.0f) * m_ammunition.m_fireDelayVariance;
		
		m_currentFireDelay = m_ammunition.m_fireDelay + variance;
		
		m_fireTimer.StartTiming();
	}
	
	//--------------------------------------------------
	private bool GetTarget()
	{
		if(!GameObjectSingleton<GamestateManager>.HasInstance())
		{
			return false;
		}

		// Reused once cached; Unity treats a destroyed transform as null, which triggers a new
		// lookup.
		if(m_target != null)
		{
			return true;
		}

		if(m_targetType == ActorType.Other)
		{
			m_targetActor = m_otherTargetObject;
		}
		else
		{
			m_targetActor = PlayerManager.GetPlayer(m_targetType);
		}
		
		if(m_targetActor)
		{
			Targetable target = m_targetActor.GetComponent<Targetable>();
			if(target)
			{
				// A Targetable's m_target lets the aim point differ from the actor's origin.
				m_target = target.m_target;
			}
			else
			{
				m_target = m_targetActor.transform;
			}
		}
		
		return m_target != null;
	}
}
