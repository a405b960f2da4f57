using UnityEngine;

/// <summary>
/// Rotate a sun object.
/// </summary>
public class WorldRotation : MonoBehaviour
{
    public GameObject m_sunRoot;

    // Use this for initialization
    void Start()
    {
        if (m_sunRoot == null)
        {
            Logging.LogError("Sun not initialized. Light rotation will not function.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_sunRoot == null)
        {
            return;
        }
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone == null)
        {
            // Do nothing until a Zone is registered.
            return;
        }

        EnvironmentManager env = zone.EnvironmentManager;
        if (env == null)
        {
            Logging.LogError("EnvironmentManager not found");
            return;
        }
        float time = env.GetTimeOfDay();

        // Hours map to degrees about z, one full turn per 24 hours. 6 gives 90 and 18 gives 270.
        float timeOfDay = (time / 24.0f) * 360.0f;
        m_sunRoot.transform.localEulerAngles = new Vector3(0.0f, 0.0f, timeOfDay);
    }
}
