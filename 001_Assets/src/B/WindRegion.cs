/*
 * Simulates wind across a box region in one of two ways. In the particle mode, the strength
 * follows a curve that loops over a fixed cycle. Every quarter second a probe is released from the
 * upwind edge carrying the current speed. Wind at a point is the speed of the nearest probe in
 * range. In the other mode, the curve is read directly from the point's position through the
 * region. Update also drives the particle systems' speed, emission and lifetime from the current
 * strength.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A moving sample of wind speed. Its position advances by its own signed speed each time
/// UpdatePosition runs, once per frame.
/// </summary>
public class WindProbe {
  public float m_position;
  public float m_speed;

  public WindProbe(float pos, float speed) {
    m_position = pos;
    m_speed = speed;
  }

  public void UpdatePosition() {
    m_position += m_speed * Time.deltaTime;
  }
}

public class WindRegion : TriggerBase, IWindEffectRegion {

  private const float WIND_PROBE_SAMPLE_TIME = 0.25f;

  public WindPatternType m_patternType;
  public AnimationCurve m_windPattern;
  public GameDirection m_windDirection;
  public ParticleSystem[] m_particleSystems;
  public float m_maxSpeed = 10;
  public float m_cycleDuration = 10.0f;
  public float m_reqProbeProximity = 1.5f;

  /// <summary>
  /// Baseline emission rates and lifetimes captured in Start, indexed like m_particleSystems, so
  /// per-frame scaling never compounds.
  /// </summary>
  private List<float> m_pfxEmissionRates;
  private List<float> m_pfxLifetimes;
  private Timer m_timer;

  /// <summary>
  /// Example: a region 20 units wide with m_maxSpeed 10 takes 20 / 5 = 4 seconds to cross at half
  /// speed. At one probe per 0.25 seconds, that keeps 16 probes.
  /// </summary>
  private int m_maxProbesToKeep;
  private Queue<WindProbe> m_windProbes;
  private Timer m_probeTimer;
  /// <summary>
  /// The upwind x edge where probes are born: the maximum bound for right-to-left wind, otherwise
  /// the minimum bound.
  /// </summary>
  private float m_origin;

  // Use this for initialization
  protected override void Start() {
    base.Start();

    m_timer = new Timer();
    m_timer.StartTiming();

    m_pfxEmissionRates = new List<float>();
    m_pfxLifetimes = new List<float>();
    for(int x = 0; x < m_particleSystems.Length; x++) {
      m_pfxEmissionRates.Add(m_particleSystems[x].emissionRate);
      m_pfxLifetimes.Add(m_particleSystems[x].startLifetime);
    }

    m_windProbes = new Queue<WindProbe>();
    m_probeTimer = new Timer();
    // The probe timer only starts in particle mode, which is the only mode that reads probes.
    if(m_patternType == WindPatternType.PARTICLE) {
      m_probeTimer.StartTiming();
    }

    float timeToTraverse = GetSize().x / (m_maxSpeed * 0.5f);
    m_maxProbesToKeep = Mathf.RoundToInt(timeToTraverse / WIND_PROBE_SAMPLE_TIME);
    if(m_windDirection == GameDirection.RightToLeft) {
      m_origin = GetMaxBound().x;
    } else {
      m_origin = GetMinBound().x;
    }
  }

  protected override void Update() {
    base.Update();

    if(Application.isPlaying) {
      // Drive the particle systems from the current wind strength
      if(m_patternType == WindPatternType.PARTICLE) {
        for(int x = 0; x < m_particleSystems.Length;
        x++) {
          m_particleSystems[x].startSpeed = GetCurrentWindSpeed();
          // Emission and lifetime scale with the square of the raw strength, so half strength
          // gives a quarter of the baseline.
          m_particleSystems[x].emissionRate = Mathf.Pow(GetWindRawData(), 2) * m_pfxEmissionRates[x];
          m_particleSystems[x].startLifetime = Mathf.Pow(GetWindRawData(), 2) * m_pfxLifetimes[x];
        }
      }

      // Restarting the timer each cycle makes the particle-mode curve repeat with period
      // m_cycleDuration.
      if (m_timer.IsRunElapsed(m_cycleDuration)) {
        m_timer.StartTiming();
      }

      if (m_probeTimer.IsRunElapsed(WIND_PROBE_SAMPLE_TIME)) {
        // Drops the oldest probe once the queue is full, keeping memory bounded by
        // m_maxProbesToKeep.
        if(m_windProbes.Count == m_maxProbesToKeep) {
          m_windProbes.Dequeue();
        }

        m_windProbes.Enqueue(new WindProbe(m_origin, GetCurrentWindSpeed()));
        m_probeTimer.StartTiming();
      }

      foreach(WindProbe probe in m_windProbes) {
        probe.UpdatePosition();
      }
    }
  }

  private void Reset() {
    m_shape = TriggerShape.Box;
    m_triggerColor = new Color(0.7f, 0.8f, 1.0f, 0.4f);
    m_trackActors = true;
  }

  public bool WindIsForwardDirection() {
    return m_windDirection == GameDirection.LeftToRight;
  }

  /// <summary>
  /// Returns a value clamped to 0..1. Particle mode reads the curve at the fraction of the current
  /// cycle; the other mode reads it at the region's traversal percentage.
  /// </summary>
  private float GetWindRawData() {
    if(m_patternType == WindPatternType.PARTICLE) {
      return Mathf.Clamp(m_windPattern.Evaluate(m_timer.GetElapsed() / m_cycleDuration), 0, 1);
    } else {
      float traversalPercentage = GetTraversalPercentage();
      return Mathf.Clamp(m_windPattern.Evaluate(traversalPercentage), 0, 1);
    }
  }

  public float GetCurrentWindSpeed() {
    if(!gameObject.activeInHierarchy) {
      return 0;
    }

    // The sign comes from WindDirectionModifier, so right-to-left wind gives negative speeds.
    // Probes then move away from an origin on the maximum edge.
    float rawSpeed = m_maxSpeed * GetWindRawData();
    return rawSpeed * WindDirectionModifier;
  }

  public Vector3 GetCurrentWindVelocity(float pos) {
    if(!gameObject.activeInHierarchy) {
      return Vector3.zero;
    }
    
    return Vector3.right * FindWindSpeedAtPoint(pos);
  }

  /// <summary>
  /// In particle mode, only probes within 1000 units can be chosen, and only a nearest probe within
  /// m_reqProbeProximity counts. Otherwise, points near the origin get the live source speed, and
  /// all other points get zero.
  /// </summary>
  public float FindWindSpeedAtPoint(float pos) {
    // If it's a particle-based system, we're doing some probe shenanigans
    if(m_patternType == WindPatternType.PARTICLE) {
      WindProbe closestProbe = new WindProbe(0, 0);
      float closestDistance = 1000;

      // Check the list of known probes
      foreach(WindProbe probe in m_windProbes) {
        float probeDistance = Mathf.Abs(pos - probe.m_position);
        if(probeDistance < closestDistance) {
          closestProbe = probe;
          closestDistance = probeDistance;
        }
      }

      // If we found one, use it
      if(closestDistance < m_reqProbeProximity) {
        return closestProbe.m_speed;
      } 

      // Otherwise, let's square up the collision with the source
      WindProbe origin = new WindProbe(m_origin, GetCurrentWindSpeed());
      float originDistance = Mathf.Abs(pos - origin.m_position);
      if(originDistance < m_reqProbeProximity) {
        return origin.m_speed;
      }

      // Front collision, default to no wind.
      return 0;
    } else {
      // Otherwise we have an exact positional equation to use
      float traversalPercentage = GetTraversalPercentage(pos);
      return Mathf.Clamp(m_windPattern.Evaluate(traversalPercentage), 0, 1) * m_maxSpeed * WindDirectionModifier;
    }
  }

  public float WindDirectionModifier {
    get {
      return (m_windDirection == GameDirection.RightToLeft) ? -1.0f : 1.0f;
    }
  }

  public float GetMaxSpeed() {
    return m_maxSpeed;
  }

  public override void OnDrawGizmosSelected() {
    base.OnDrawGizmos();
    if(Application.isPlaying) {
      foreach(WindProbe probe in m_windProbes) {
        Gizmos.color = Color.white;
        Vector3 loc = transform.position;
        loc.x = probe.m_position;
        Gizmos.DrawWireSphere(loc, m_reqProbeProximity);
      }
    }
  }
}
