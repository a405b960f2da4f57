using UnityEngine;
using System;
using System.Collections.Generic;

public class SystemNotifier : GameSystem
{
    protected List<ISystemNotifyReceiver> m_listeners;

    public static SystemNotifier Instance
    {
        get { return Game.Acquire<SystemNotifier>(); }
    }

    private List<ISystemNotifyReceiver> GetList()
    {
        if (m_listeners == null)
        {
            m_listeners = new List<ISystemNotifyReceiver>();
        }

        return m_listeners;
    }

	public override void OnStart()
	{
	}

    public override void OnShutdown()
    { 
    }

    public override void OnUpdate()
    {
        DebugTools.BeginProfile("SystemNotifier");

        // Empty

        DebugTools.EndProfile();
    }

    public void Subscribe(ISystemNotifyReceiver receiver)
    {
        GetList().Add(receiver);
    }

    public void Unsubscribe(ISystemNotifyReceiver receiver)
    {
        GetList().Remove(receiver);
    }

    public void Notify(uint notification, uint subnotification, EventArgs args)
    {
        int size = GetList().Count;
        
        // Iterating backwards in case the list gets modified during the loop
        for (int i = size - 1; i >= 0; --i)
        {
           	GetList()[i].OnSystemNotification(notification, subnotification, args);
        }
    }
}
