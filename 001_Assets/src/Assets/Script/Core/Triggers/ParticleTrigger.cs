/*
 * Spawns a copy of each listed particle system at a point taken from the entering collider. The
 * point is the collider's position, or the closest point of its bounds to the trigger. It can
 * optionally be given a fixed height. If a Gerstner water object is set, the height is snapped to
 * the wave surface there plus an offset. Copies can be given a DestroyObjectWithDelay set to five
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleTrigger : TriggerBase
{
    [SerializeField]
    private List<ParticleSystem> m_objectList;
    public bool m_autoDestroy = true;
    public bool m_closestPoint = false;
    public bool m_lockY = false;
    public float m_lockedYPos = 0.0f;

    public GameObject m_gerstnerWater = null;
    public float m_gerstnerSplashOffset = -0.5f;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        // ClosestPointOnBounds uses the collider's axis-aligned bounds, so the spawn point lies on
        // the side of those bounds nearest the trigger's origin.
        Vector3 pointRef = m_closestPoint ? other.ClosestPointOnBounds(transform.position) : other.transform.position;

        if (m_lockY)
        {
            pointRef.y = m_lockedYPos;
        }

        if (m_gerstnerWater != null)
        {
            Vector3 pointXZ = new Vector3(pointRef.x, m_gerstnerWater.transform.position.y, pointRef.z);
            Vector3 waveAt = GerstnerWaveFloater.GetWaveAtPosition(pointXZ, m_gerstnerWater);

            // The water height is applied after m_lockY, so it overrides the locked height. A wave
            // y of 2.0 with the default offset of -0.5 spawns at y 1.5.
            pointRef.y = waveAt.y + m_gerstnerSplashOffset;
        }

        foreach (ParticleSystem particle in m_objectList)
        {
            GameObject newParticle = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(particle, pointRef, Quaternion.identity, false, null);

            if (m_autoDestroy && newParticle != null)
            {
                // The component is added by name and then fetched by type to set its delay; this
                // only works if that name resolves to DestroyObjectWithDelay.
                newParticle.AddComponent("DestroyObjectWithDelay");
                newParticle.GetComponent<DestroyObjectWithDelay>().m_delay = 5.0f;
            }
        }
    }
}
