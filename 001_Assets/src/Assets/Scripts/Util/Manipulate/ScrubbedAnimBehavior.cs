/*
 * Lets the character scrub a ScrubbedAnimation on the interacted object while the base behavior
 * positions it. Begin refuses objects without one or with one that is reverting, then starts
 * scrubbing and stops path following. Update marks the animation as scrubbed while the character's
 * absolute speed exceeds 0.1, and a stop request ends scrubbing at once. End restores path
 * following and drops the reference.
 */
using UnityEngine;

namespace Ash
{
    public class ScrubbedAnimBehavior : PositionedInteractiveBehavior
    {
        
		private ScrubbedAnimation	m_scrubbed;
        private bool                m_endPending;
	
	    protected override void Update()
        {
            base.Update();
		    if((m_interactiveObject)&&m_animCtrl.InputProxy.IsInteractStopRequested(true))
            {
                if(m_scrubbed)
                    m_scrubbed.EndScrubbing();
                m_endPending = true;
            }
            // end the behaviour when we stop scrubbing
            if(!m_positioningTimer.IsTiming()&& m_endPending)
            {
                // m_endPending carries the stop request across frames, so End and EndInteraction
                // run on the first frame the positioning timer is idle.
                End();
                EndInteraction();
            }
            else if(m_scrubbed)
                m_scrubbed.IsBeingScrubbed = (m_animCtrl.CurrentAbsSpeed>0.1f);
        }
		
		
		public override bool Begin(GameObject obj, InteractionTrigger trigger)
        {
            m_endPending = false;
            // look for the animator controlling the lever - needed to start
			m_scrubbed	= obj.GetComponent<ScrubbedAnimation>();
			if (!m_scrubbed || m_scrubbed.IsReverting)
			{
                EndInteraction();
				return false;
			}
			
		    // good to start
            if (!base.Begin(obj, trigger))
            {
                return false;
            }
			
            m_scrubbed.BeginScrubbing(gameObject, false);
            if (m_pathCtrl)
            {
                m_pathCtrl.Following = false;
            }
			Logging.Log("Begin Scrubbed");
            return true;
        }
        
        public override void End()
        {
            base.End();
            if (m_pathCtrl)
            {
                m_pathCtrl.Following = true;
            }
			m_scrubbed = null;
			Logging.Log("End Scrubbed");
        }
    }
}
