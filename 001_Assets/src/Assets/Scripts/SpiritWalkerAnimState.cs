/*
 * State objects that the walker controller registers by animator hash. On entering, each clears
 * the animator flag that requested it or the opposite move flag, and the move states call
 * Translate every update to feed the controller's accumulated motion.
 */
using UnityEngine;

public class SpiritWalkerAnimState : AnimState
{
    protected SpiritWalkerAnimController m_walker;

    public SpiritWalkerAnimState(GameObject obj) : base(obj)
    {
        // Caches the walker controller from the target object for the subclasses to use.
        m_walker = m_target.GetComponent<SpiritWalkerAnimController>();
    }
}

public class SpiritWalkerIdleState : SpiritWalkerAnimState
{
    public SpiritWalkerIdleState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Entering idle clears both move flags.
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_MOVE_LEFT, false);
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_MOVE_RIGHT, false);
    }
}

public class SpiritWalkerMoveLeftState : SpiritWalkerAnimState
{
    public SpiritWalkerMoveLeftState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
                
        // Clears the flag for the opposite direction.
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_MOVE_RIGHT, false);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        m_walker.Translate();
                        
        return true;
    }
}

public class SpiritWalkerMoveRightState : SpiritWalkerAnimState
{
    public SpiritWalkerMoveRightState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
                
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_MOVE_LEFT, false);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        m_walker.Translate();
                        
        return true;
    }
}

public class SpiritWalkerMoveShakeState : SpiritWalkerAnimState
{
    public SpiritWalkerMoveShakeState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
                
        // Shake clears MoveLeft, in line with its "Main.MoveRightShake" animator path.
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_MOVE_LEFT, false);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        //Don't translate while in the shake transition
        if (!m_inTransition)
        {
            // Skipped while m_inTransition is set, so the walker holds still during the blend into
            // shake.
            m_walker.Translate();
        }
                        
        return true;
    }
}

public class SpiritWalkerWakeUpState : SpiritWalkerAnimState
{
    public SpiritWalkerWakeUpState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
                
        // Clearing WakeUp on entry makes it a one-shot request that does not retrigger the state.
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_WAKE_UP, false);
    }
}

public class SpiritWalkerSleepState : SpiritWalkerAnimState
{
    public SpiritWalkerSleepState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
                
        // Clearing Sleep on entry makes it a one-shot request as well.
        m_walker.SetAnimFlag(SpiritWalkerAnimController.PARAM_SLEEP, false);
    }
}
