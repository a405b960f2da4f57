using UnityEngine;

//---------------------------------
// The agent of the conversations between the characters. Spoken lines
// and their subtitles are played by DialogManager; this agent has no
// state of its own.
//---------------------------------
public class ConversationSystem : GameSystem
{
}
