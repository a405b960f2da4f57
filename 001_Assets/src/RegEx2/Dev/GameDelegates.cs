/*
 * Declares callback signatures for console commands, finished scene-load jobs, outgoing
 * connections, game events, received JSON data and timers.
 */
using UnityEngine;

public delegate void ConsoleCommandFn(string command, string[] args);

public delegate void JobCompleted(SceneLoadJob job);

public delegate void OnConnectionOutCallback();

public delegate void OnGameEventFn(GameEvent evt, GameObject instigator, GameEventArgs args);

/// <summary>
/// obj is passed by ref, so a handler can replace the caller's JSONObject, not just change it.
/// </summary>
public delegate void OnReceiveData(ref JSONObject obj, System.Net.IPEndPoint endPoint);

public delegate void OnTimerExpired();

public delegate void OnTimerExpiredArgs(GameEventArgs args);
