//----------------
// Class: CES2ActionTaskEmitParticles
// Desc:  This action will emit particles from a particle system.
//----------------
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskEmitParticles
// Desc:	This action will emit particles from a particle system.
public class CES2ActionTaskEmitParticles : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EmitParticles; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_particle.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EmitParticles); }

	// Members applicable for particle emission
	public ParticleSystem m_particleSys;					// The particle object reference (under our GameObject)
	/// <summary>
	/// Passed to ParticleSystem.Emit on each DoWork call; a count of 0 emits nothing.
	/// </summary>
	public int m_pfxCount = 1;								// How many particles should we emit at a time each time we are called.

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_particleSys = theObject.ValidateCESMapping<ParticleSystem>("m_particleSys", m_particleSys);

		// Add references to our reference list
		if(m_particleSys)	referenceList.Add(new CESReferenceObject(m_particleSys.gameObject, CESObjectType.Action ));
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskEmitParticles.DoWork");
		
        if (m_parent != null && m_particleSys != null)
        {
            m_particleSys.Emit(m_pfxCount);
        }
        // Emission is one-shot, so the action completes in the same call whether or not a particle
        // system was mapped.
        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
	}
}
