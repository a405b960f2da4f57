/*
 * Loads a scene whose name is built from m_levelName and marks the action completed right after
 * issuing the load.
 */
using UnityEngine;
using System.IO;

public class CES2ActionTaskLoadLevel : CESActionTask
{
    public override ActionTaskType GetTaskType() { return ActionTaskType.LoadLevel; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_loadlevel.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.LoadLevel));
    }

    public string m_levelName;

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskLoadLevel.DoWork");
        // Only the file name without its extension is kept, then prefixed; for example,
        // "Scenes/Forest.unity" becomes "Legacy_Forest".
        string legacyLevel = "Legacy_" + System.IO.Path.GetFileNameWithoutExtension(m_levelName);
        Application.LoadLevel(legacyLevel);

        m_parent.ActionCompleted = true;
        DebugTools.EndProfile();
    }
}
