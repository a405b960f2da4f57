/*
 * Saves and restores the completion flag of a cause-and-effect system. Fill copies IsComplete into
 * the serializable field before saving. After the serializer is read back, Load copies the field
 * onto an existing system and returns that same instance. Key builds the storage key from the
 * object id and the save slot.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CauseAndEffectSerializer : ISerializer<CauseAndEffectSystem> {
	
	public bool isTerminated;
	
	//-----------------------------------------------------------
	public CauseAndEffectSerializer()
	{
	}
	
	//-----------------------------------------------------------
	public void Fill(CauseAndEffectSystem ces)
	{		
		isTerminated = ces.IsComplete;
	}
	
	//-----------------------------------------------------------
	public CauseAndEffectSystem Load(CauseAndEffectSystem cae)
	{
		return CAE(cae);
	}
	
	//-----------------------------------------------------------
	public CauseAndEffectSystem CAE(CauseAndEffectSystem cae)
	{
		// Writes onto the instance that was passed in rather than building a new one, so the
		// caller's object is updated in place and is also the return value.
		cae.IsComplete = isTerminated;
		return cae;
	}
	
	//-----------------------------------------------------------
	public string Key(int saveSlot, string uuid)
	{
		return Identifier(saveSlot, uuid);
	}

	//-----------------------------------------------------------
	public static string Identifier(int saveSlot, string uuid) {
		// The id comes first and the slot last, so one object gets a separate key per slot: uuid
		// "abc" in slot 2 gives "abc_CauseAndEffectSystem_2".
		return uuid + "_CauseAndEffectSystem_" + saveSlot;
	}	
	
}
