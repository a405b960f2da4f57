/*
 * Gives the sky people an abscond state that carries the flyer's target away. A shared base state
 * caches the owner as a SkyPeopleAI. On entry the abscond state grabs the current target. On each
 * update it keeps the captive parented, then either follows the path or, once the spline is left,
 * runs UpdateAbscond.
 */
using UnityEngine;


public class SkyPeopleAIState : FloatingThreatAIState
{
	/// <summary>
	/// Null if the owning AI is not a SkyPeopleAI; every call in the abscond state goes through
	/// this field.
	/// </summary>
	protected SkyPeopleAI m_skyPeopleAI;
	
	// constructor
    public SkyPeopleAIState(int stateId, GameObject obj) : base(stateId, obj)
    {
		m_skyPeopleAI = m_threatAI as SkyPeopleAI;
    }
}

//--------------------------------
// abscond (for skypeople enemy)
//--------------------------------
public class SkyPeopleAbscondAIState : SkyPeopleAIState
{
	//--------------------------------
	// constructor
	//--------------------------------
    public SkyPeopleAbscondAIState(int stateId, GameObject obj) : base(stateId, obj)
    {
      
    }
    
    //--------------------------------
  	// enter
  	//--------------------------------
  	public override void OnEnter(int previousStateID = -1) 
  	{     
		// call base
		base.OnEnter(previousStateID);
        // With path morphing on, the flyer keeps following the path after the grab until
        // LateUpdate marks the spline as departed.
        if (m_skyPeopleAI.m_morphToPath)
            m_skyPeopleAI.FollowPath = true;
		
  		// prep for abscond
  		m_skyPeopleAI.GrabCurrentTarget(); 
   }

  	//--------------------------------
  	// update
  	//--------------------------------
  	public override void OnUpdate()
  	{        
		// call base
		base.OnUpdate();

        // make sure they're the parent!
        m_skyPeopleAI.SetCaptiveParent();

        // Runs path following plus grab blending until the spline is left; without morphing it
        // goes straight to UpdateAbscond.
        if (!m_skyPeopleAI.m_morphToPath || m_skyPeopleAI.DepartedSpline)
        {
            m_skyPeopleAI.UpdateAbscond();
        }
        else
        {
            m_skyPeopleAI.UpdateGrabbing();
            m_skyPeopleAI.UpdatePath();
        }
  	}
}
