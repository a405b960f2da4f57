/*
 * A cutscene action task that turns the companion's hunting on or off. Init always targets the
 * companion, ignoring the parent's subject type, and caches its FoxAnimController. DoWork sets
 * CanHunt from m_allowHunting.
 */
using UnityEngine;

public class CES2ActionTaskAllowHunting : CESActionTask
{
    public bool m_allowHunting = true;

    private FoxAnimController m_theSubject = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AllowHunting;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_allow_hunting.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Gameplay ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AllowHunting );
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        GameObject companionObject = PlayerManager.GetPlayer( ActorType.Companion );
        // If there is no companion object, m_theSubject stays null.
        if ( companionObject ) {
            m_theSubject = companionObject.GetComponent<FoxAnimController>();
        }
    }

    public override void DoWork() {
        DebugTools.BeginProfile( "CES2ActionTaskAllowHunting.DoWork" );
            // Completion is flagged only when the companion controller was found; without it the
            // action stays incomplete.
            if ( m_theSubject != null ) {
                m_theSubject.CanHunt = m_allowHunting;

                m_parent.ActionCompleted = true;
            }
        DebugTools.EndProfile();
    }
    // RUNTIME
}
