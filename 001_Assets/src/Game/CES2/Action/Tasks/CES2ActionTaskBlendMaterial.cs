/*
 * Drives a float shader property and the alpha of a color property on a subject's materials over a
 * fixed duration. Both values come from curves sampled at the elapsed fraction of that duration.
 * Init picks the subject: the mapped material object for Custom subjects, otherwise the player of
 * the subject type. DoWork checks the setup and starts the timer, and each DoUpdate writes the
 * curve values to the subject's renderer or to every child renderer. The action completes once the
 * duration has elapsed, or at once in DoWork if the subject or float curve is missing or the
 * duration is not positive.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskBlendMaterial : CESActionTask
{
	/// <summary>
	/// Shared edits the renderer's sharedMaterial, which every renderer using that asset sees.
	/// Instanced uses Renderer.material, which Unity copies per renderer on first access.
	/// </summary>
	public enum MaterialAccessType
	{
		Shared,
		Instanced,
	}

	public GameObject m_materialObject;
	public bool m_applyToChildren;
	/// <summary>
	/// Each parameter name is written only when it is non-empty, so an empty name skips that write
	/// in SetParameters.
	/// </summary>
	public string m_floatParamName = "_Blend";
	public string m_colorParamName = "_TintColor";

	/// <summary>
	/// Both curves are sampled at elapsed/duration, so their keys are meant to span 0 to 1. With
	/// the default linear curves, halfway through the run both the float value and the alpha are
	/// 0.5.
	/// </summary>
	public AnimationCurve m_floatCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve m_alphaCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	/// <summary>
	/// Must be greater than zero; otherwise DoWork completes the action without blending.
	/// </summary>
	public float m_duration;
	public MaterialAccessType m_materialAccess = MaterialAccessType.Instanced;

	private Timer m_timer = new Timer();
	private GameObject m_theSubject;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.ModifyMaterial;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_mat_blend.png";
	}

	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.ModifyMaterial);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// mapping - circular reference
		m_materialObject = theObject.ValidateCESMapping<GameObject>("m_materialObject", m_materialObject);
		if (m_materialObject) {
			referenceList.Add(new CESReferenceObject(m_materialObject, CESObjectType.Action));	
		}
	}
	
	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		if(m_parent.m_subjectType == CESSubjectType.Custom) {
			m_theSubject = m_materialObject;
		} else {
			m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
		}
	}
	
	public override void DoWork()
	{
		if(m_theSubject == null || m_floatCurve == null) {
			Logging.LogError("No GameObject set in ModifyMaterial CES");
			m_parent.ActionCompleted = true;
			return;
		}
		if(m_duration <= 0.0f) {
			Logging.LogError("Duration must be greater than 0 in ModifyMaterial CES");
			m_parent.ActionCompleted = true;
			return;
		}

		DebugTools.BeginProfile("CES2ActionTaskBlendMaterial.DoWork");

		m_timer.StartTiming();
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskBlendMaterial.DoUpdate");

		base.DoUpdate();

		if(m_timer.IsTiming()) {
			// For example, with m_duration 2 and 0.5 s elapsed, both curves are sampled at 0.25.
			float fValue = m_floatCurve.Evaluate(m_timer.GetElapsedPercentage(m_duration));
			float alpha = m_alphaCurve.Evaluate(m_timer.GetElapsedPercentage(m_duration));
			
			
			if(m_applyToChildren) {
				Renderer[] renderers = m_theSubject.GetComponentsInChildren<Renderer>();
				foreach(Renderer r in renderers) {
					SetParameters(GetMaterial(r, m_materialAccess), alpha, fValue);
				}
			}
			else {
				SetParameters(GetMaterial(m_theSubject.renderer, m_materialAccess), alpha, fValue);
			}
			
			// The values for this frame are written before the completion check, so the last
			// update still applies the curves near their end.
			if(m_timer.IsRunElapsed(m_duration)) {
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
			}
		}
		
		DebugTools.EndProfile();
	}
	

	private void SetParameters(Material mat, float alpha, float fValue)
	{
		if (mat == null) {
			return;
		}
		
		if(m_floatParamName.Length > 0)
			mat.SetFloat(m_floatParamName, fValue);
		
		if(m_colorParamName.Length > 0) {
			// The current color is read back so that only alpha changes and the RGB values are
			// kept.
			Color curColor = mat.GetColor(m_colorParamName);
			mat.SetColor(m_colorParamName, new Color(curColor.r, curColor.g, curColor.b, alpha));
		}
    }
    
    public override bool UsesProgressBar() {
		return m_parent.IsActivated;
	}
	
	public override float ProgressBarPct {
		get { return m_timer.GetElapsedPercentage(m_duration); }
	}

	static Material GetMaterial(Renderer r, MaterialAccessType materialAccessType) {
		Material mat = null;
		if ( r != null ) {
			switch (materialAccessType) {
				case MaterialAccessType.Shared:
					mat = r.sharedMaterial;
					break;
				case MaterialAccessType.Instanced:
					mat = r.material;
					break;
				default:
					// Only a value outside the two declared members can reach this branch.
					throw new System.NotImplementedException(materialAccessType.ToString());
			}
		}
		return mat;
	}
}
