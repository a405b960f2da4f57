using UnityEngine;

//---------------------------------
// The agent of the player statistics. The statistics themselves are sent
// to the online service (IOnlineService.SetIntStat / SetFloatStat) by
// SaveLoadManager; this agent has no state of its own.
//---------------------------------
public class StatSystem : GameSystem
{
}
