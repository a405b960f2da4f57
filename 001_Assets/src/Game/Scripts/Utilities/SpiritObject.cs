/*
 * Makes an object materialize when a player's SpiritActivator comes within range on the XY plane,
 * and fade away once it leaves a slightly wider radius. Each Update first collects activators and
 * syncs the collision visualizers. PreUpdate then runs the proximity check, the navigation fading
 * and the telegraph movement. Appear fades the activating object in through a TimedAlphaMorpher.
 * When that fade finishes, OnFinishedFading either reports completion right away, or waits until
 * authorization is granted and both players are clear of the navigation trigger. FinishAppearing
 * then blends the collision materials in, and the navigation object is shown at the end. Listeners
 * follow each stage through SpiritPlatEventOccurred.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiritObject : BasicAnimation
{
	public delegate void SpiritPlatEventHandler(SpiritObject spiritObj, SpiritObjectEventArgs args);

	public const string MATERIAL_BLEND_PARAM = "_Blend";

	/// <summary>
	/// When false, GetActivators and UpdateProximity do nothing, so appearing depends on explicit
	/// calls such as ActivatePlatform.
	/// </summary>
	public bool m_proximityActivated = true;

	/// <summary>
	/// EitherPlayer collects both the girl and the companion. Any other value is cast to a single
	/// ActorType in GetActivators.
	/// </summary>
	public SpiritActivatorType m_activatorType = SpiritActivatorType.Companion;

	/// <summary>
	/// Entry radius on the XY plane. The activator's own m_range is added to it.
	/// </summary>
	public float m_activationRange = 3f;

	/// <summary>
	/// Added only for the leave test. With range 3, hysteresis 0.4 and activator range 0, the
	/// object appears under 3 but disappears only at 3.4 or beyond, so it does not flicker at the
	/// edge.
	/// </summary>
	public float m_hysteresis = 0.4f;

	public Vector3 m_activationOffset = Vector3.zero;

	/// <summary>
	/// Body switched on by Appear and off by DoDisappear. Its TimedAlphaMorpher drives the fades.
	/// When it is null, Init treats the object as already active.
	/// </summary>
	public GameObject m_activatingObject;

	/// <summary>
	/// Its renderer material and those of m_additionalMaterials go into m_collisionMaterials, whose
	/// _Blend starts at 0 and rises during materialization.
	/// </summary>
	public GameObject m_activatingMaterial;

	public List<GameObject> m_additionalMaterials = new List<GameObject>();

	public float m_telegraphSpeed = 1f;

	/// <summary>
	/// The telegraph object counts as arrived once it is closer than this to
	/// m_telegraphDestination.
	/// </summary>
	public float m_telegraphThreshold = 0.1f;

	/// <summary>
	/// Shown only after the collision blend completes. While it is set, materialization also waits
	/// for authorization and for the players to leave m_navigationTrigger.
	/// </summary>
	public GameObject m_navigationObject;

	public StandardTrigger m_navigationTrigger;

	/// <summary>
	/// When set, its transform replaces this one as the base of ActivationPosition.
	/// </summary>
	public GameObject m_activationParent;

	/// <summary>
	/// When true, materialization waits until Authorize(true) has been called.
	/// </summary>
	public bool m_requireAuthorization;

	/// <summary>
	/// When true, DoDisappear clears any granted authorization, so it must be granted again for the
	/// next appearance.
	/// </summary>
	public bool m_deauthorizeOnDisappear;

	public GameObject m_telegraphObject;

	public Transform m_telegraphDestination;

	/// <summary>
	/// Switched on or off each Update to follow the showspiritcollision console variable.
	/// </summary>
	public List<GameObject> m_collisionVisualizers = new List<GameObject>();

	protected TimedAlphaMorpher m_alphaMorpher;

	protected TimedAlphaMorpher m_telegraphAlphaMorpher;

	protected SpiritActivator m_lastActivator;

	protected List<SpiritActivator> m_activators = new List<SpiritActivator>();

	protected List<Material> m_collisionMaterials;

	protected ConsoleVariable m_showSpiritCollision;

	protected bool m_telegraphing;

	/// <summary>
	/// Frame countdown for the first appearance's StartAppearing event; -1 means nothing is
	/// pending. Appear sets it to 2, so the event fires on the third Update after that (2→1, 1→0,
	/// then fire).
	/// </summary>
	private int m_waitToPublishAppear = -1;

	public SpiritPlatEventHandler SpiritPlatEventOccurred;

	/// <summary>
	/// Runs while the collision materials blend in. FinishAppearing starts it; it is stopped when
	/// the blend completes or by Disappear.
	/// </summary>
	private Timer m_navigationFadeTimer;

	private bool m_autorizationGranted;

	/// <summary>
	/// Set in Awake only and never reset by Init, so only the first Appear after Awake defers its
	/// StartAppearing event.
	/// </summary>
	private bool m_fresh = true;

	/// <summary>
	/// Set by Appear and cleared by DoDisappear and OnDisable. Init seeds it from whether
	/// m_activatingObject is active.
	/// </summary>
	public bool IsActive
	{
		get;
		set;
	}

	public Vector3 ActivationPosition
	{
		get
		{
			Transform transform = ((!(m_activationParent == null)) ? m_activationParent.transform : base.transform);
			return transform.position + m_activationOffset;
		}
	}

	public virtual Vector3 InfluencingPosition
	{
		get
		{
			return ActivationPosition;
		}
	}

	protected bool HasAuthorization
	{
		get
		{
			return !m_requireAuthorization || m_autorizationGranted;
		}
	}

	/// <summary>
	/// Set when the blend timer finishes. UpdateNavigationFading then shows the navigation object.
	/// </summary>
	protected bool MaterializationComplete
	{
		get;
		set;
	}

	/// <summary>
	/// Set when the fade-in is done but the blend is still waiting for authorization or for the
	/// players to leave the navigation trigger.
	/// </summary>
	protected bool MaterializationPending
	{
		get;
		set;
	}

	public override void ReportDebugInfo(DebugInfo dbg)
	{
		base.ReportDebugInfo(dbg);
		dbg.AddField("Active", IsActive);
		dbg.AddField("Authorized", HasAuthorization);
		dbg.AddField("Materialize Pending", MaterializationPending);
		dbg.AddField("Materialize Complete", MaterializationComplete);
		dbg.AddField("Alpha Level", m_alphaMorpher.m_Percentage, 2);
		if (m_lastActivator != null)
		{
			dbg.AddField("Last Activator", m_lastActivator.name);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Init does not recreate these, so Reset and re-enabling keep the same console variable
		// and timer.
		m_showSpiritCollision = new ConsoleVariable("showspiritcollision");
		m_navigationFadeTimer = new Timer();
		m_fresh = true;
	}

	protected override void Start()
	{
		base.Start();
		Init();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Init();
		// Materializes immediately if an activator found by Init is already in range.
		if (IsInRange())
		{
			Appear();
		}
	}

	protected void OnDisable()
	{
		IsActive = false;
		if (m_alphaMorpher != null)
		{
			m_alphaMorpher.Reset();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Subscribers first receive StartDisappearing, or FinishDisappearing when there is no fader
	/// but there is an activating object; Deactivate follows.
	/// </summary>
	public virtual void DeactivatePlatform()
	{
		Disappear();
		if (SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Deactivate));
		}
	}

	public virtual void ActivatePlatform()
	{
		Appear();
		if (SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Activate));
		}
	}

	/// <summary>
	/// Toggles only the visualizers whose state disagrees with the console variable, where a value
	/// above 0 means show.
	/// </summary>
	protected void SetVisualizerState()
	{
		if (m_collisionVisualizers == null || m_showSpiritCollision == null)
		{
			return;
		}
		for (int i = 0; i < m_collisionVisualizers.Count; i++)
		{
			GameObject gameObject = m_collisionVisualizers[i];
			if (!(gameObject == null))
			{
				if (gameObject.activeInHierarchy && m_showSpiritCollision.Integer <= 0)
				{
					gameObject.SetActive(false);
				}
				else if (!gameObject.activeInHierarchy && m_showSpiritCollision.Integer > 0)
				{
					gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the per-activation state: the collision materials and their zeroed blend, the fader
	/// hooks, the hidden navigation object and cleared authorization and materialization flags.
	/// </summary>
	private void Init()
	{
		m_collisionMaterials = new List<Material>();
		IsActive = m_activatingObject == null || m_activatingObject.activeInHierarchy;
		GetActivators();
		ShowNavigationObject(false);
		m_autorizationGranted = false;
		MaterializationComplete = false;
		MaterializationPending = false;
		if (m_activatingObject != null)
		{
			m_alphaMorpher = m_activatingObject.GetComponent<TimedAlphaMorpher>();
			if (m_activatingMaterial != null && m_activatingMaterial.renderer != null)
			{
				m_collisionMaterials.Add(m_activatingMaterial.renderer.material);
				m_activatingMaterial.renderer.material.SetFloat(MATERIAL_BLEND_PARAM, 0f);
			}
			foreach (GameObject additionalMaterial in m_additionalMaterials)
			{
				if (additionalMaterial != null && additionalMaterial.renderer != null)
				{
					m_collisionMaterials.Add(additionalMaterial.renderer.material);
					additionalMaterial.renderer.material.SetFloat(MATERIAL_BLEND_PARAM, 0f);
				}
			}
			if ((bool)m_alphaMorpher)
			{
				// Init runs from Start, OnEnable and Reset. Removing the handler first keeps a
				// second += from calling OnFinishedFading twice per fade.
				m_alphaMorpher.FadeComplete -= OnFinishedFading;
				m_alphaMorpher.FadeComplete += OnFinishedFading;
			}
		}
		if (m_telegraphObject != null)
		{
			m_telegraphAlphaMorpher = m_telegraphObject.GetComponent<TimedAlphaMorpher>();
			if (m_telegraphAlphaMorpher != null)
			{
				m_telegraphAlphaMorpher.FadeComplete -= OnFinishedTelegraphFading;
				m_telegraphAlphaMorpher.FadeComplete += OnFinishedTelegraphFading;
			}
		}
	}

	public void Reset()
	{
		m_lastActivator = null;
		if (m_activators != null)
		{
			m_activators.Clear();
		}
		Init();
	}

	protected override void Update()
	{
		base.Update();
		// The deferred StartAppearing check runs before PreUpdate, so an Appear issued by this
		// frame's proximity check starts counting down on the next frame.
		if (m_waitToPublishAppear > 0)
		{
			m_waitToPublishAppear--;
		}
		else if (m_waitToPublishAppear == 0)
		{
			if (SpiritPlatEventOccurred != null)
			{
				SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartAppearing));
			}
			m_waitToPublishAppear = -1;
		}
		// Retried every frame because GetActivators returns early until the players are
		// initialized.
		GetActivators();
		SetVisualizerState();
		PreUpdate();
		PostUpdate();
	}

	/// <summary>
	/// Fills m_activators once. It stops as soon as the list is non-empty, and skips any player
	/// that is missing. An entry can still be null when a player has no SpiritActivator; IsInRange
	/// skips those.
	/// </summary>
	protected void GetActivators()
	{
		if (!PlayerManager.PlayersAreInitialized() || !m_proximityActivated || m_activators.Count != 0)
		{
			return;
		}
		if (m_activatorType == SpiritActivatorType.EitherPlayer)
		{
			GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
			if (player != null)
			{
				m_activators.Add(player.GetComponent<SpiritActivator>());
			}
			player = PlayerManager.GetPlayer(ActorType.Companion);
			if (player != null)
			{
				m_activators.Add(player.GetComponent<SpiritActivator>());
			}
		}
		else
		{
			// Non-EitherPlayer values are cast by a fixed offset, so SpiritActivatorType and
			// ActorType must keep that alignment.
			ActorType actorType = (ActorType)((int)(5 + (int)m_activatorType));
			GameObject player2 = PlayerManager.GetPlayer(actorType);
			if (player2 != null)
			{
				m_activators.Add(player2.GetComponent<SpiritActivator>());
			}
		}
	}

	protected override void PreUpdate()
	{
		base.PreUpdate();
		// Proximity runs first, so an Appear or Disappear from this frame is seen by the fading
		// and telegraph updates.
		UpdateProximity();
		UpdateNavigationFading();
		UpdateTelegraph();
	}

	protected void UpdateNavigationFading()
	{
		// A fully faded-in body with no blend running and neither flag set is marked pending, so
		// the navigation step below is reached even without a finalized fade-in callback.
		if ((bool)m_alphaMorpher && m_alphaMorpher.m_Percentage == 1f && !m_navigationFadeTimer.IsTiming() && !MaterializationPending && !MaterializationComplete)
		{
			MaterializationPending = true;
		}
		// Drives every collision material's _Blend from the shared GamestateManager curve, sampled
		// at the timer's progress through the shared fade time. Progress reaching 1 stops the
		// timer and marks materialization complete.
		if (m_navigationFadeTimer.IsTiming() && m_collisionMaterials.Count > 0)
		{
			float elapsedPercentage = m_navigationFadeTimer.GetElapsedPercentage(GameObjectSingleton<GamestateManager>.Instance.m_spiritCollisionFadeTime);
			for (int i = 0; i < m_collisionMaterials.Count; i++)
			{
				Material material = m_collisionMaterials[i];
				material.SetFloat(MATERIAL_BLEND_PARAM, GameObjectSingleton<GamestateManager>.Instance.m_spiritCollisionFadeCurve.Evaluate(elapsedPercentage));
			}
			if (elapsedPercentage >= 1f)
			{
				MaterializationComplete = true;
				m_navigationFadeTimer.StopTiming();
			}
		}
		// Acts only while the navigation object is hidden. A pending materialization starts the
		// blend once authorized with the players clear, and a finished blend reveals the
		// navigation object.
		if ((bool)m_navigationObject && !m_navigationObject.activeSelf)
		{
			if (MaterializationPending && HasAuthorization && PlayersAreClearOfNavigationObject())
			{
				FinishAppearing();
			}
			else if (MaterializationComplete)
			{
				ShowNavigationObject(true);
			}
		}
	}

	/// <summary>
	/// Returns true when there is no object or trigger to check. Otherwise it returns false while
	/// the trigger tracks either player, so materialization waits until both have left.
	/// </summary>
	protected bool PlayersAreClearOfNavigationObject()
	{
		if (m_navigationObject == null || m_navigationTrigger == null)
		{
			return true;
		}
		GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
		if (player != null && m_navigationTrigger.IsTrackedActor(player))
		{
			return false;
		}
		GameObject player2 = PlayerManager.GetPlayer(ActorType.Companion);
		if (player2 != null && m_navigationTrigger.IsTrackedActor(player2))
		{
			return false;
		}
		return true;
	}

	protected void UpdateProximity()
	{
		// Appear takes precedence; Disappear is considered only when ShouldAppear is false.
		if (m_proximityActivated && m_activators.Count != 0)
		{
			if (ShouldAppear())
			{
				Appear();
			}
			else if (ShouldDisappear())
			{
				Disappear();
			}
		}
	}

	/// <summary>
	/// Checks each activator against range plus the activator's own range, adding hysteresis when
	/// entry is false, and returns at the first hit. With range 3, activator range 1 and hysteresis
	/// 0.4, entry passes under 4 and the stay test under 4.4.
	/// </summary>
	protected bool IsInRange(bool entry = true)
	{
		if (m_activators.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < m_activators.Count; i++)
		{
			SpiritActivator spiritActivator = m_activators[i];
			if (spiritActivator == null)
			{
				continue;
			}
			Vector3 vector = spiritActivator.ActivationPosition - ActivationPosition;
			// Depth is ignored, so only XY distance counts.
			vector.z = 0f;
			float num = m_activationRange;
			if (!entry)
			{
				num += m_hysteresis;
			}
			if (Vector3.SqrMagnitude(vector) < MathUtils.Square(num + spiritActivator.m_range))
			{
				// Side effect: the first activator in range becomes m_lastActivator. Unless it is
				// interacting, it records this object as its last activated one.
				m_lastActivator = spiritActivator;
				if (!m_lastActivator.IsInteracting)
				{
					m_lastActivator.LastActivatedObject = this;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Entry-radius test for one given activator, with no hysteresis and without touching
	/// m_lastActivator.
	/// </summary>
	public bool IsInRange(SpiritActivator activator)
	{
		if (activator == null)
		{
			return false;
		}
		Vector3 vector = activator.ActivationPosition - ActivationPosition;
		vector.z = 0f;
		return Vector3.SqrMagnitude(vector) < MathUtils.Square(m_activationRange + activator.m_range);
	}

	protected void ShowNavigationObject(bool show)
	{
		if (m_navigationObject != null)
		{
			m_navigationObject.SetActive(show);
		}
	}

	public void Authorize(bool doAuth)
	{
		// Granting lets a pending materialization proceed on the next UpdateNavigationFading.
		// Revoking does not undo a blend already started.
		m_autorizationGranted = doAuth;
	}

	protected virtual bool ShouldAppear()
	{
		// Also true while fading out, so an activator that returns mid-fade turns it back into a
		// fade-in.
		bool flag = m_alphaMorpher != null && m_alphaMorpher.FadingOut;
		return (!IsActive || flag) && IsInRange();
	}

	/// <summary>
	/// Fades in, switches on the body, hides the navigation object until materialization finishes,
	/// pulses the triggering activator and announces StartAppearing.
	/// </summary>
	protected virtual void Appear()
	{
		if (m_alphaMorpher != null)
		{
			m_alphaMorpher.FadeIn();
		}
		if (m_activatingObject != null)
		{
			m_activatingObject.SetActive(true);
		}
		ShowNavigationObject(false);
		if (m_lastActivator != null)
		{
			m_lastActivator.Pulse();
		}
		if (m_fresh)
		{
			m_waitToPublishAppear = 2;
			m_fresh = false;
		}
		else if (SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartAppearing));
		}
		IsActive = true;
	}

	/// <summary>
	/// Uses the wider stay radius and skips bodies already fading out, so Disappear is not issued
	/// again every frame during the fade.
	/// </summary>
	protected virtual bool ShouldDisappear()
	{
		return IsActive && !IsInRange(false) && (m_alphaMorpher == null || !m_alphaMorpher.FadingOut);
	}

	protected virtual void Disappear()
	{
		// Stopping the blend first keeps a half-finished materialization from completing during
		// the fade-out.
		m_navigationFadeTimer.StopTiming();
		if (m_alphaMorpher != null)
		{
			m_alphaMorpher.FadeOut();
			if (SpiritPlatEventOccurred != null)
			{
				SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartDisappearing));
			}
		}
		else if (m_activatingObject != null)
		{
			// Without a fader the body vanishes at once.
			DoDisappear();
		}
	}

	/// <summary>
	/// Final teardown, run directly or when a fade-out finishes. Zeroing the blend and both flags
	/// makes the next appearance start materialization over.
	/// </summary>
	protected virtual void DoDisappear()
	{
		GameEventManager.Instance.FireEvent(GameEvent.ObjectDisabled, base.gameObject, GameEventManager.DefaultGameEventArgs);
		if (m_activatingObject != null)
		{
			m_activatingObject.SetActive(false);
		}
		ShowNavigationObject(false);
		if (m_deauthorizeOnDisappear)
		{
			m_autorizationGranted = false;
		}
		MaterializationComplete = false;
		MaterializationPending = false;
		for (int i = 0; i < m_collisionMaterials.Count; i++)
		{
			m_collisionMaterials[i].SetFloat(MATERIAL_BLEND_PARAM, 0f);
		}
		if (SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.FinishDisappearing));
		}
		IsActive = false;
	}

	protected void OnFinishedFading(TimedAlphaMorpher fader, FadeArgs args)
	{
		// Ignores other faders, unfinished fades and a switched-off body.
		if (!(fader == m_alphaMorpher) || !args.m_finalized || !m_activatingObject.activeSelf)
		{
			return;
		}
		if (!args.m_fadeIn)
		{
			DoDisappear();
		}
		else if (m_navigationObject == null)
		{
			if (SpiritPlatEventOccurred != null)
			{
				SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.FinishAppearing));
			}
		}
		else if (HasAuthorization && PlayersAreClearOfNavigationObject())
		{
			MaterializationPending = false;
			FinishAppearing();
		}
		else
		{
			// UpdateNavigationFading retries each frame until authorization and clear players
			// allow FinishAppearing.
			MaterializationPending = true;
		}
	}

	/// <summary>
	/// Starts the collision blend and announces FinishAppearing at its start.
	/// UpdateNavigationFading later sets MaterializationComplete and shows the navigation object.
	/// </summary>
	protected void FinishAppearing()
	{
		m_navigationFadeTimer.StartTiming();
		MaterializationComplete = false;
		MaterializationPending = false;
		if (SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.FinishAppearing));
		}
	}

	public void Telegraph()
	{
		// Acts only while active with both telegraph objects set. It shows the telegraph at full
		// opacity for UpdateTelegraph to move.
		if (IsActive && m_telegraphObject != null && m_telegraphDestination != null)
		{
			m_telegraphObject.SetActive(true);
			m_telegraphAlphaMorpher.SetSliderValue(1f);
			m_telegraphing = true;
		}
	}

	/// <summary>
	/// Moves m_telegraphSpeed units per second toward the destination, then fades out once within
	/// the threshold; OnFinishedTelegraphFading then switches it off. At speed 1 and threshold 0.1,
	/// a start 2 units away takes about 1.9 s.
	/// </summary>
	protected void UpdateTelegraph()
	{
		if (!m_telegraphing)
		{
			return;
		}
		if (Vector3.SqrMagnitude(m_telegraphDestination.position - m_telegraphObject.transform.position) < MathUtils.Square(m_telegraphThreshold))
		{
			if (m_telegraphAlphaMorpher != null)
			{
				m_telegraphAlphaMorpher.FadeOut();
			}
			m_telegraphing = false;
		}
		else
		{
			Vector3 dir = m_telegraphDestination.position - m_telegraphObject.transform.position;
			m_telegraphObject.transform.position += dir.normalized * m_telegraphSpeed * Time.deltaTime;
		}
	}

	protected void OnFinishedTelegraphFading(TimedAlphaMorpher fader, FadeArgs args)
	{
		if (fader == m_telegraphAlphaMorpher && !args.m_fadeIn)
		{
			m_telegraphObject.SetActive(false);
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		if (m_proximityActivated)
		{
			// Green marks the entry radius and blue the stay radius with hysteresis. Neither
			// includes an activator's own range.
			DebugTools.DrawCircleOnZ(ActivationPosition, m_activationRange, 24, Color.green);
			DebugTools.DrawCircleOnZ(ActivationPosition, m_activationRange + m_hysteresis, 24, Color.blue);
		}
	}
}
