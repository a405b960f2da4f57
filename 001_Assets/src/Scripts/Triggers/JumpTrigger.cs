using UnityEngine;

public class JumpTrigger : DirectionalTrigger
{
	public bool m_jumpWithoutIntent;
	public float m_relativeSpeed = 1.0f;
	public float m_relativeHeight = 1.0f;

	void Reset(){
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.65f, 0.1f, 0.25f, 0.4f);
	}
	
	protected override void OnTriggerEnter( Collider other ){
		base.OnTriggerEnter( other );
		if (m_skippedActor)
		{
			return;
		}

		ProcessJump();
	}
	
	protected override void OnTriggerStay( Collider other ){
		base.OnTriggerStay( other );
		if (m_skippedActor)
		{
			return;
		}

		ProcessJump();
	}

	// Used to share code between enter/stay
	void ProcessJump()
	{
		BaseAI partnerAI = m_currentTriggeringObj.GetComponent<BaseAI>();
		CharacterAnimBase partnerAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

		// Only AI-driven characters with a BaseAI, moving in the trigger direction, are handled.
		if( partnerAI != null && CheckDirection() && partnerAnim != null && partnerAnim.InputProxy.IsAI() 
		   && !partnerAnim.IsJumping && !partnerAnim.GetAnimFlag("Jump") ) 
		{
			bool hasIntent = true;

			// first, poll the jump and get if the character can jump or not
			if (partnerAI is PartnerAI) 
			{
				PartnerAI partner = partnerAI as PartnerAI;
				// if we are forcing the jump intent targeting, fake a true hasIntent
				partner.ForceJumpIntent = m_jumpWithoutIntent;
				hasIntent = partner.HasJumpIntent();
				// disable the forced jump intent
				partner.ForceJumpIntent = false;
			}
			
			// Non-PartnerAI always counts as having intent; sliding characters jump even without
			// it.
			if (hasIntent || partnerAnim.IsInSlideState())
			{
				if (!partnerAnim.IsOnRope && !partnerAnim.IsOnLadder)
				{
					// pass along the values we got from the trigger
            		partnerAnim.OverrideSpeed      = m_relativeSpeed;
            		partnerAnim.OverrideJumpHeight = m_relativeHeight;
            		partnerAI.Jump();
				}
			}
		}
	}
}
