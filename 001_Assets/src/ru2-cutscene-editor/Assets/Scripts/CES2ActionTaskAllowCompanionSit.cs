/*
 * A cutscene action task that switches whether the companion may sit. Init looks up the companion
 * player object and caches its FoxAnimController. DoWork then copies m_enableSit onto AllowSitting
 * and marks the parent action complete, even when no companion was found.
 */
using UnityEngine;

public class CES2ActionTaskAllowCompanionSit : CESActionTask
{
    public bool m_enableSit = false;

    private FoxAnimController m_theCompanion = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AllowCompanionSit;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_sit.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.AI ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AllowCompanionSit );
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        GameObject theCompanion = PlayerManager.GetPlayer(ActorType.Companion);
        // GetPlayer may return nothing, which leaves m_theCompanion null so that DoWork skips the
        // assignment.
        if (theCompanion)
        {
            m_theCompanion = theCompanion.GetComponent<FoxAnimController>();
        }
    }

    public override void DoWork() {
        DebugTools.BeginProfile( "CES2ActionTaskAllowCompanionSit.DoWork" );

        if (m_theCompanion != null)
        {
            m_theCompanion.AllowSitting = m_enableSit;
        }

        m_parent.ActionCompleted = true;

        DebugTools.EndProfile();
    }
    // RUNTIME
}
