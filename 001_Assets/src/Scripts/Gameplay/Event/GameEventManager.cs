/*
 * Routes game events to listeners. Handlers that want every event share one delegate chain, while
 * handlers for one event type sit in a dictionary keyed by that type. FireEvent calls the shared
 * chain first and then the chain for the fired type. It does nothing until a gamestate manager
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameEventArgs : EventArgs
{
}

public class GameEventManager : GameSystem
{
	OnGameEventFn					m_onEvent = null;
	/// <summary>
	/// A key stays in the dictionary even after its last handler is removed, leaving it mapped to
	/// null, which is why FireEvent checks for null.
	/// </summary>
	Dictionary<GameEvent, OnGameEventFn> m_onEventDB = new Dictionary<GameEvent, OnGameEventFn>();

	private static GameEventArgs    m_defaultGameEventArgs = DefaultGameEventArgs;

	public static GameEventArgs     DefaultGameEventArgs
	{
		get 
		{
			return m_defaultGameEventArgs;
		}
	}

	public static GameEventManager Instance
	{
		get
		{
			return Game.Acquire<GameEventManager>();
		}
	}

	public void FireEvent( GameEvent evt, GameObject instigator = null, GameEventArgs args = null )
	{
        // Events fired before a gamestate manager exists are dropped, not queued.
        if ( !GamestateManager.HasInstance() )
        {
            return;
        }

        if ( GamestateManager.Instance.IsGamePlaying() == false )
        {
        }

		if( m_onEvent != null && m_onEvent.GetInvocationList().Length > 0)
			m_onEvent( evt, instigator, args );

		if( m_onEventDB.Count > 0 && m_onEventDB.ContainsKey( evt ) && m_onEventDB[ evt ] != null && m_onEventDB[ evt ].GetInvocationList().Length > 0)
			m_onEventDB[ evt ]( evt, instigator, args );
	}

    public void Subscribe ( OnGameEventFn evt, EventSourceType type = EventSourceType.Any )
    {
        if ( type == EventSourceType.Any )
        {
            m_onEvent += evt;
            return;
        }
    }

    public void Subscribe( OnGameEventFn evt, GameEvent evtType )
    {
        if( !m_onEventDB.ContainsKey( evtType ) )
        {
            // The first handler for a type creates the entry, and later handlers are appended to
            // that entry's chain.
            m_onEventDB.Add( evtType, evt );
        }
        else
        {
            m_onEventDB[ evtType ] += evt;
        }
    }

	public void Unsubscribe( OnGameEventFn evt )
	{
		m_onEvent -= evt;
	}

	public void Unsubscribe( OnGameEventFn evt, GameEvent evtType )
	{
		if( m_onEventDB.ContainsKey( evtType ) )
		{
			m_onEventDB[ evtType ] -= evt;
		}
	}
}
