/*
 * Keeps an ordered list of agents and calls each lifecycle hook on every agent in turn. Start,
 * LateStart and Update run in the order the agents were added, and Shutdown runs in reverse, so
 * later agents stop before the ones they may depend on. Start, LateStart, Shutdown and Update
 * catch each agent's exception and log it as a warning, so one failing agent does not block the
 * rest. DrawDebugGUI and the settings calls have no such guard.
 */
using UnityEngine;
using System.Collections.Generic;


public class Supervisor<T> where T : IAgent
{
    /// <summary>
    /// Order matters and duplicates are allowed, so an agent added twice gets every callback twice.
    /// Remove drops only the first copy.
    /// </summary>
    private List<T> m_agents;

    public Supervisor()
    {
        m_agents = new List<T>();
    }

    public void Add(T agent)
    {
        m_agents.Add(agent);
    }

    public void Remove(T agent)
    {
        m_agents.Remove(agent);
    }

    /// <summary>
    /// Returns the first agent that is a U. If there is none, it logs an error and returns
    /// default(T), which is null for reference types.
    /// </summary>
    public T GetAgent<U>()
    {
        for (int i = 0; i < m_agents.Count; i++)
        {
            if (m_agents[i] is U)
            {
                return m_agents[i];
            }
        }

        Logging.LogError("Failed to find object of type: " + typeof(U).ToString());
        return default(T);
    }

    public void Clear()
    {
        m_agents.Clear();
    }

    /// <summary>
    /// A null agent here raises a NullReferenceException, which the catch logs along with its index
    /// in the loop. That log is how null agents are found.
    /// </summary>
    public void Start()
    {
        Game.CheckValidGame();

        // helpful logging to find null agents
        for (int i = 0; i < m_agents.Count; i++)
        {
            try
            {
                m_agents[i].OnStart();
            }
            catch (System.Exception e)
            {
				Logging.LogWarning("[Supervisor] - Start: " + e.ToString());
            }
        }
    }

    public void Shutdown()
    {
        // Runs in reverse so that teardown mirrors the order of Start.
        for (int i = m_agents.Count - 1; i >= 0; i--)
        {
            try
            {
                m_agents[i].OnShutdown();
            }
            catch (System.Exception e)
            {
				Logging.LogWarning("[Supervisor] - Shutdown: " + e.ToString());
            }
        }
    }

    public void LateStart()
    {
        // helpful logging to find null agents
        for (int i = 0; i < m_agents.Count; i++)
        {
            try
            {
                m_agents[i].OnLateStart();
            }
            catch (System.Exception e)
            {
				Logging.LogWarning("[Supervisor] - LateUpdate: " + e.ToString());
            }
        }
    }
    /// <summary>
    /// Wraps every agent's update in one profiler section. A null agent is logged as an error and
    /// skipped, not called.
    /// </summary>
    public void Update()
    {
        DebugTools.BeginProfile("Update GameSystems");
		for (int i = 0; i < m_agents.Count; i++)
		{
			if (m_agents [i] != null) {
				try
				{
					m_agents [i].OnUpdate ();
				}
				catch (System.Exception e)
				{
					Logging.LogWarning ("[Supervisor] - Update: " + e.ToString ());
				}
			}
            else {
                Logging.LogError("Agent " + i + " was null in Game object");
            }
		}
        DebugTools.EndProfile();
    }

    /// <summary>
    /// There is no try/catch here, so one agent that throws stops the debug GUI for every agent
    /// after it.
    /// </summary>
    public void DrawDebugGUI()
    {
        for (int i = 0; i < m_agents.Count; i++)
        {
            m_agents[i].OnDrawDebugGUI();
        }
    }

    /// <summary>
    /// Null agents are skipped, and exceptions are not caught, so an agent that throws stops the
    /// save for every agent after it.
    /// </summary>
    public void OnSaveSetttings(GamestateSerializer ser)
    {
        for (int i = 0; i < m_agents.Count; i++)
        {
            if(m_agents[i] != null) {
                m_agents[i].OnSaveSettings(ser);
            }
        }
    }

    public void OnLoadSetttings(GamestateSerializer ser)
    {
        for (int i = 0; i < m_agents.Count; i++)
        {
            if(m_agents[i] != null) {
                m_agents[i].OnLoadSettings(ser);
            }
        }
    }
};
