/*
 * Makes ripples on WaterRippleSurface objects as this object's collider moves through water. Enter
 * and leave events from the WaterDetectionController perturb the one water collider involved. When
 * a stay period is set, Update perturbs every currently occupied water collider at jittered
 * intervals. In each case the surface receives this collider's world bounds as the impact.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{

[RequireComponent(typeof(WaterDetectionController))]
[RequireComponent(typeof(Collider))]
public class WaterRippleSurfacePerturber :
    MonoBehaviour
{
    #region Instance members
    #region Inspector-editable parameters

    [SerializeField][Range(0.0f, 1.0f)]
    private float m_perturbanceStrengthOnEnter = 1.0f;
    [SerializeField][Range(0.0f, 5.0f)]
    private float m_perturbancePeriodOnStay = 0.0f;
    [SerializeField][Range(0.0f, 1.0f)]
    private float m_perturbanceStrengthOnStay = 0.05f;
    [SerializeField][Range(0.0f, 5.0f)]
    private float m_perturbancePeriodOnStayPrecision = 0.0f;
    [SerializeField][Range(0.0f, 1.0f)]
    private float m_perturbanceStrengthOnLeave = 0.5f;

    #endregion
    #region Internal state variables

    // references
    private WaterDetectionController m_observedDetector;
    private Collider m_observedCollider;
    // if m_perturbancePeriodOnStay > 0.0f
    private Timer m_stayTimer;
    private float m_stayPeriod;

    #endregion
    #endregion
    #region Methods

    #region Public interface

    /// <summary>
    /// Relies on references set in OnEnable and cleared in OnDisable, so it must only be called
    /// while the component is enabled.
    /// </summary>
    public void PerturbContainingWaterRippleSurfaces(float strength)
    {
        PerturbWaterSurfaces(m_observedCollider, m_observedDetector.OccupiedWaterColliders, strength);
    }

    #endregion
    #region Utility methods

    private static void PerturbWaterSurfaces(Collider thisCollider, List<Collider> waterColliders, float perturbStrength)
    {
        DebugTools.Assert(thisCollider != null);
        DebugTools.Assert(waterColliders != null);

        // Every occupied collider is perturbed with the same strength.
        for (int i = 0; i < waterColliders.Count; i++)
        {
            PerturbWaterSurface(thisCollider, waterColliders[i], perturbStrength);
        }
    }

    private static void PerturbWaterSurface(Collider thisCollider, Collider waterCollider, float perturbStrength)
    {
        DebugTools.Assert(thisCollider != null);
        DebugTools.Assert(waterCollider != null);

        // Colliders without a WaterRippleSurface are skipped.
        WaterRippleSurface lWaterSurface = waterCollider.gameObject.GetComponent<WaterRippleSurface>();
        if (lWaterSurface != null)
        {
            lWaterSurface.Perturb(thisCollider.bounds, perturbStrength);
        }
    }

    #endregion
    #region Message receivers

    private void OnEnable()
    {
        m_observedDetector = gameObject.GetComponent<WaterDetectionController>();
        m_observedCollider = gameObject.GetComponent<Collider>();

        m_stayTimer = new Timer();
        m_stayPeriod = 0.0f;

        // Handlers are added on each enable and removed in OnDisable, so re-enabling does not
        // subscribe twice.
        m_observedDetector.WaterEnterHandlers += OnWaterEnter;
        m_observedDetector.WaterLeaveHandlers += OnWaterLeave;
    }

    private void OnDisable()
    {
        if (m_observedDetector != null)
        {
            m_observedDetector.WaterLeaveHandlers -= OnWaterLeave;
            m_observedDetector.WaterEnterHandlers -= OnWaterEnter;
        }

        m_stayPeriod = 0.0f;
        m_stayTimer = null;
        m_observedCollider = null;
        m_observedDetector = null;
    }

    private void Update()
    {
        // Stay ripples are off while the period is 0. m_stayPeriod is reset to 0 on each enable,
        // so the first check after enabling uses a zero wait.
        if (m_perturbancePeriodOnStay > 0.0f && m_stayTimer.HasElapsed(m_stayPeriod))
        {
            PerturbWaterSurfaces(m_observedCollider, m_observedDetector.OccupiedWaterColliders, m_perturbanceStrengthOnStay);
            // The next wait is jittered: a period of 2 with a precision of 0.5 gives a wait
            // between 1.5 and 2.5.
            m_stayPeriod = m_perturbancePeriodOnStay + Random.Range(-m_perturbancePeriodOnStayPrecision, m_perturbancePeriodOnStayPrecision);
            m_stayTimer.StartTiming();
        }
    }

    private void OnWaterEnter(object sender, WaterDetectionController.WaterDetectionEventArgs args)
    {
        PerturbWaterSurface(m_observedCollider, args.WaterCollider, m_perturbanceStrengthOnEnter);
    }

    private void OnWaterLeave(object sender, WaterDetectionController.WaterDetectionEventArgs args)
    {
        PerturbWaterSurface(m_observedCollider, args.WaterCollider, m_perturbanceStrengthOnLeave);
    }

    #endregion
    #endregion
}

} // namespace MIVIRO
