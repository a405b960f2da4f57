/*
 * On enable, clears the active quest, commits that change and reinitialises the variable database,
 * but only once a gamestate manager exists.
 */
using UnityEngine;
using MIVIRO;

public class GameReset : MonoBehaviour
{
	void OnEnable()
	{
		ResetIt();
	}

    void ResetIt()
    {
        if ( !GamestateManager.HasInstance() )
        {
            return;
        }

        QuestSystem.Instance.ActiveQuestID = -1;
		QuestSystem.Instance.Commit();

		VariableDatabase var = Game.Acquire<VariableDatabase>();
		if( var != null )
			var.Init();
    }
}
