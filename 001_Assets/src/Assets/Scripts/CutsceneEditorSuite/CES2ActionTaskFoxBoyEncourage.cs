/*
 * Makes the companion actor play an encourage animation in the chosen style, then finishes at
 * once. Init looks up the Companion player's FoxBoyAnimController, and DoWork completes
 * immediately without effect if none was found.
 */
using UnityEngine;

public class CES2ActionTaskFoxBoyEncourage : CESActionTask
{
    /// <summary>
    /// Style index passed unchanged to Encourage.
    /// </summary>
    public int m_style = 0;

    private FoxBoyAnimController m_foxBoy;


    public override ActionTaskType GetTaskType() { return ActionTaskType.FoxBoyEncourage; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_encourage.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FoxBoyEncourage); }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        GameObject fb = PlayerManager.GetPlayer(ActorType.Companion);

        if (fb != null)
            m_foxBoy = fb.GetComponent<FoxBoyAnimController>();
    }

    public override void DoWork()
    {
        if (m_foxBoy == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskFoxBoyEncourage.DoWork");

        m_foxBoy.Encourage(m_style);

        m_parent.ActionCompleted = true;

        DebugTools.EndProfile();
    }
}
