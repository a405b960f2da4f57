/*
 * Keeps the partner stationary by stopping movement after every base update.
 */
using UnityEngine;

public class PartnerAIBubbleState : PartnerAIState
{
    public PartnerAIBubbleState(int stateId, GameObject obj)
        : base(stateId, obj)
    {
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        m_partnerAI.StopMoving();
    }
}
