/*
 * Abstract gate whose subclasses decide in CheckGate whether to set Unlocked while an object stays
 * inside. On each stay step, unless the actor is skipped or the relock timer is running, it
 * re-evaluates the gate, shows or hides the gate collider and recolours the gizmo. When the gate
 * goes from locked to unlocked the timer starts, and Update relocks the gate once m_relockWaitTime
 * has elapsed.
 */
#region Imports
using UnityEngine;

	#endregion
	
	public abstract class GateTrigger : TriggerBase
	{
		#region Variables

		protected Color LOCKED_COLOR = new Color(0.9f, 0.2f, 0f, 0.6f); 
		protected Color UNLOCKED_COLOR = new Color(0f, 0.8f, 0.2f, 0.6f);

		[SerializeField]
		private Collider m_gateCollision;

		[SerializeField]
		private bool m_startUnlocked;

        [SerializeField]
        private float m_relockWaitTime;

        private Timer m_relockTimer;

		#endregion

		#region Properties

		protected bool Unlocked
		{
			get;
			set;
		}

        #endregion

        #region TriggerBase overrides

        protected override void Start()
		{
			base.Start();
			Unlocked = m_startUnlocked;
            m_relockTimer = new Timer();
        }

        protected override void Update()
        {
            base.Update();
            if (m_relockTimer.IsRunElapsed(m_relockWaitTime))
            {
                Unlocked = false;
                m_relockTimer.StopTiming();
            }
        }

		protected override void OnTriggerStay(Collider other)
		{
			base.OnTriggerStay(other);

            //allows DI to skip the player while flying
            if (m_skippedActor)
                return;

            // While the relock timer runs, CheckGate is skipped and the gate stays open. After
            // Update relocks it, the collider and colour only change on the next stay step.
            if (m_relockTimer.IsTiming())
                return;

			bool oldState = Unlocked;
			CheckGate();

            if (!oldState && Unlocked)
            {
                m_relockTimer.StartTiming();
            }

			m_gateCollision.gameObject.SetActive(!Unlocked);

			m_triggerColor = Unlocked ? UNLOCKED_COLOR : LOCKED_COLOR;
        }
        
        #endregion
		#region Abstract methods

		protected abstract void CheckGate();

		#endregion
	}
