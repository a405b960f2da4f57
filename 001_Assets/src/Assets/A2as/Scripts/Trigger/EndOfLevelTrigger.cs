using UnityEngine;

public class EndOfLevelTrigger : TriggerBase
{
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        //allows DI to skip the player while flying
        if (m_skippedActor)
            return;

        //unload game
        GameObjectSingleton<GamestateManager>.Instance.EndGame();
    }
}
