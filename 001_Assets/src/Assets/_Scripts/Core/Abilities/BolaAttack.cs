using UnityEngine;

/// <summary>
/// The girl's bola. Special takes it out (the dangler hangs from her hand), the aim stick spins it over her
/// head (the spinner) and sets the pitch of the throw, Special again throws it: the throw animation calls
/// StartThrow, and its release event calls Fire, which launches a BolaProjectile.
/// </summary>
public class BolaAttack : MonoBehaviour
{
	private const float AIM_DEADZONE = 0.3f;
	private const float MOVE_DEADZONE = 0.1f;

	public GameObject m_projectilePrefab;	// the thrown bola, a BolaProjectile with a rigidbody
	public Transform m_launchPoint;			// where the bola leaves the hand
	public GameObject m_dangler;			// the bola hanging from the hand while deployed
	public GameObject m_spinner;			// the bola spun over the head while aiming

	public float m_throwSpeed = 12.0f;
	public float m_minThrowPitch = 0.0f;	// degrees above the horizon with the aim stick fully down
	public float m_maxThrowPitch = 60.0f;	// degrees above the horizon with the aim stick fully up

	private HumanoidAnimController m_humanCtrl;
	private float m_aimPitch = 0.0f;		// -1 (down) to 1 (up)

	void Start()
	{
		m_humanCtrl = GetComponent<HumanoidAnimController>();

		DisplayDangler(false);
		DisplaySpinner(false);
	}

	void Update()
	{
		if (m_humanCtrl == null || m_humanCtrl.InputProxy == null)
		{
			return;
		}

		IAnimationInput input = m_humanCtrl.InputProxy;
		float aimH = input.GetSecondaryStickHorz();
		float aimV = input.GetSecondaryStickVert();
		bool aimAtRest = Mathf.Abs(aimH) < AIM_DEADZONE && Mathf.Abs(aimV) < AIM_DEADZONE;

		// aiming again, or moving away, needs the stick let go first
		if (aimAtRest)
		{
			RequireAimStickRest = false;

			if (IsDeployed)
			{
				m_humanCtrl.SetAnimFlag(HumanoidAnimController.PARAM_BOLA_AIM_REST, true);
			}
		}

		if (RequireMoveStickRest && Mathf.Abs(m_humanCtrl.DesiredSpeed) < MOVE_DEADZONE)
		{
			RequireMoveStickRest = false;
		}

		if (!m_humanCtrl.CanBola || !m_humanCtrl.ValidBolaAnimState)
		{
			return;
		}

		if (input.IsSpecialRequested())
		{
			if (IsSpinning)
			{
				m_humanCtrl.SetAnimFlag(HumanoidAnimController.PARAM_BOLA_THROW, true);
			}
			else
			{
				m_humanCtrl.SetAnimFlag(HumanoidAnimController.PARAM_BOLA_DEPLOY, !IsDeployed);
			}
		}

		if (IsDeployed || IsSpinning)
		{
			bool aiming = !aimAtRest && !RequireAimStickRest;
			m_humanCtrl.SetAnimFlag(HumanoidAnimController.PARAM_BOLA_AIM, aiming);

			if (aiming)
			{
				m_aimPitch = Mathf.Clamp(aimV, -1.0f, 1.0f);
				m_humanCtrl.SetAnimFloat(HumanoidAnimController.PARAM_BOLA_AIM_PITCH, m_aimPitch);
			}
		}
	}

	public bool IsDeployed { get; private set; }

	public bool IsSpinning { get; private set; }

	public bool RequireAimStickRest { get; set; }

	public bool RequireMoveStickRest { get; set; }

	public void DisplayDangler(bool show)
	{
		IsDeployed = show;

		if (m_dangler != null)
		{
			m_dangler.SetActive(show);
		}
	}

	public void AnimateDangler(bool animate)
	{
		if (m_dangler == null)
		{
			return;
		}

		Animator danglerAnim = m_dangler.GetComponent<Animator>();
		if (danglerAnim != null)
		{
			danglerAnim.enabled = animate;
		}
	}

	public void DisplaySpinner(bool show)
	{
		IsSpinning = show;

		if (m_spinner != null)
		{
			m_spinner.SetActive(show);
		}
	}

	// The throw animation started
	public void StartThrow()
	{
		GameEventManager.Instance.FireEvent(GameEvent.BolaAttack, gameObject,
			new BolaEventArgs(this, BolaEventType.Launch, transform.position));
	}

	// The throw animation lets go of the bola: launch it along the aimed pitch, the way the girl faces
	public void Fire()
	{
		DisplaySpinner(false);
		DisplayDangler(false);

		if (m_projectilePrefab == null)
		{
			Logging.LogWarning(gameObject.name + " has no bola projectile to throw");
			return;
		}

		Transform launch = (m_launchPoint != null) ? m_launchPoint : transform;

		Vector3 forward = transform.forward;
		forward.y = 0.0f;
		forward.Normalize();

		float pitch = Mathf.Lerp(m_minThrowPitch, m_maxThrowPitch, (m_aimPitch + 1.0f) * 0.5f) * Mathf.Deg2Rad;
		Vector3 direction = forward * Mathf.Cos(pitch) + Vector3.up * Mathf.Sin(pitch);

		GameObject bola = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(m_projectilePrefab, launch.position, Quaternion.LookRotation(direction), false, gameObject);

		BolaProjectile projectile = bola.GetComponent<BolaProjectile>();
		if (projectile != null)
		{
			projectile.Hunter = this;
		}

		if (bola.rigidbody != null)
		{
			bola.rigidbody.velocity = direction * m_throwSpeed;
		}

		GameEventManager.Instance.FireEvent(GameEvent.BolaAttack, bola,
			new BolaEventArgs(this, BolaEventType.Throw, launch.position));
	}

	// Put the bola away at once (the girl was knocked back)
	public void CleanUp()
	{
		AnimateDangler(false);
		DisplayDangler(false);
		DisplaySpinner(false);

		RequireAimStickRest = false;
		RequireMoveStickRest = false;
	}
}
