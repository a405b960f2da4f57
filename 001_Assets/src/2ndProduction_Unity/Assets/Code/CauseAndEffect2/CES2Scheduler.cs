using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one list of running systems per priority level and assigns each one an UpdateFrame, so a
/// level's systems are spread across frames instead of all landing on the same one.
/// </summary>
public class CES2Scheduler : GameSystem
{
    //starting position, spacing every X frames to evaluate each tick per prioirity level 
	
	public static int [] s_priorityRates = 
        {
		//  (10) Setting a CES to high affects its update rate 3x 
		//  as much as a default one
		
		//  I.e., the default rate is 3x faster than the low priority rate
		//  And the high priority rate is 3x faster than the default rate
		
		//HIGH    
        10,
		
		//DEFAULT
        3,
		 
		//LOW
        1,
        };


    //LEGACY: ONLY USE FOR BACKWARDS COMPATIBILITY
    public delegate void CESActivationHandler(CauseAndEffectSystem system, CESActivationArgs args);
    public CESActivationHandler ActivationOccurred;

    //list of CES that are running
    private List<List<CauseAndEffectSystem>> m_systems = new List<List<CauseAndEffectSystem>>();

    public CES2Scheduler()
    {
        //each level has a list of running activated CES's
        for (int i = 0; i < 3; i++)
        {
            List<CauseAndEffectSystem> newList = new List<CauseAndEffectSystem>();
            m_systems.Add(newList);
        }
    }

    public static int GetPriorityRate(int priority)
    {
        return s_priorityRates[priority];
    }

    private void OnActivation(CauseAndEffectSystem system, CESActivationArgs args)
    {

    }
    
    public void AddSystem(CauseAndEffectSystem system)
    {
        int priority = (int)system.m_priority;
        m_systems[priority].Add(system);
        // Adding or removing a system shifts the index of the others at that level, so every
        // UpdateFrame at the level is recomputed.
        Reschedule(priority);
    }

    public void RemoveSystem(CauseAndEffectSystem system)
    {
        int priority = (int)system.m_priority;
        m_systems[priority].Remove(system);
        Reschedule(priority);
    }

    //calculate new start frame and spacing for this priority level
    public void Reschedule(int priority)
    {
        int size = m_systems[priority].Count;

        // Also guards the rate/size division below against a zero count.
        if (size == 0)
            return;

        int rate = s_priorityRates[priority];
        // rate/size is already integer division. Max(1) keeps the spacing at least 1 when there
        // are more systems than the rate. Example: rate 10, 4 systems gives spacing 2; rate 3, 5
        // systems gives spacing 1.
        int spacing = Mathf.Max(1, Mathf.FloorToInt(rate/size));
        
        for (int i = 0; i < size; i++)
        {
			//offset by the spacing, and use modulo to globally apply the priority rates
			//the purpose of this is to create a pattern that repeats every X frames,
			//and over all XX frames, all CES instances will get run
			CauseAndEffectSystem ces = m_systems[priority][i];
			// The modulo keeps every UpdateFrame in [0, rate). With rate 10 and spacing 2 that
			// gives 0,2,4,6. With rate 3 and spacing 1 it gives 0,1,2,0,1, so frames are shared
			// once the count exceeds the rate.
			ces.UpdateFrame = (i * spacing) % rate;
        }
    }
}

//LEGACY
public class CESActivationArgs : System.EventArgs
{
    public string m_name;
    public CauseAndEffectSystem m_system;
    public bool m_activating;

    //flags that this system activted because it completed its Terminator
    public CESCompletionType m_completionType = CESCompletionType.Terminator;

    public CESActivationArgs(CauseAndEffectSystem ces, bool active, CESCompletionType cType)
    {
        m_system = ces;
        m_name = m_system.gameObject.name;
        m_activating = active;
        m_completionType = cType;
    }
}

public class CESActionFiredArgs : GameEventArgs
{
    public CES2Action m_action;

    public CESActionFiredArgs(CES2Action a)
    {
        m_action = a;
    }
}

public class CESEventFiredArgs : GameEventArgs
{
    public CES2Event m_event;
    public CESEventFiredArgs(CES2Event e)
    {
        m_event = e;
    }
}
