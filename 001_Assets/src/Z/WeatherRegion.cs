	/*
	 * Applies ramp-driven wind to a region. The ramp's lerp value, passed to SetRamp, is mapped
	 * through a strength curve. That value drains the player's endurance through wind damage every
	 * call. It is then signed by direction and written into the horizontal velocity of every live
	 * particle in the child particle systems. Other code reads the stored velocity, scaled by the
	 * maximum speed, through the wind-region interface.
	 */
	using UnityEngine;
  using System.Collections.Generic;

  public class WeatherRegion : RampTrigger, IWindEffectRegion {

    [Tooltip("Wind Srength: Particle force applied on this curve defined by ParticleWindProperties.  Only effects children ParticleSystems and objects in the Weather Particles array.")]
    public AnimationCurve m_windStrength;

    [Tooltip("Particle Emission Rate Multiplier: Change the base emmision rate as defined in the ParticleWindProperties script")]
    public AnimationCurve m_emissionsMultiplier;

    [Tooltip("Not sure what this does exactly")]
    private List<float> m_initialEmissions;

    public ParticleSystem[] m_weatherParticles;

    public GameDirection m_windDirection;

    [Tooltip("Multiplies the base wind force applied to each particle.  This can be set per particle system in the ParticleWindProperties script")]
    public float m_particleVelocityMultiplier = 1.0f;

    [Tooltip("Multiplies the base endurance rate loss applied to the player.")]
    public float m_enduranceMultiplier = 1.0f;

    [Tooltip("Maximum possible wind speed")]
    public float m_maxSpeed = 10;

    private ParticleSystem[] m_particleSystems;
    /// <summary>
    /// Reused buffer for reading and writing particles; a system can only be handled up to its
    /// 10000-entry length per call.
    /// </summary>
    private ParticleSystem.Particle[] m_particleBuffer = new ParticleSystem.Particle[10000];

    /// <summary>
    /// Curve value from the last SetRamp call, signed by direction after it runs; zero before the
    /// first call.
    /// </summary>
    private float m_currWindVelocity;
    
		// Use this for initialization
		protected override void Start () 
    {
      base.Start();

      // Particle systems are collected once at start, so systems added as children later are not
      // pushed.
      m_particleSystems = GetComponentsInChildren<ParticleSystem>();
		}

    public bool WindIsForwardDirection() {
      return m_windDirection == GameDirection.LeftToRight;
    }

    /// <summary>
    /// The position argument is not used; the whole region shares one velocity.
    /// </summary>
    public Vector3 GetCurrentWindVelocity(float x) {
      return Vector3.right * m_currWindVelocity * m_maxSpeed;
    }

    public float GetMaxSpeed() {
      return m_maxSpeed;
    }

    public override void SetRamp(float lerp) 
    {
      m_currWindVelocity = m_windStrength.Evaluate(lerp);

      //Even if not actively being effected the player will still loss endurance.
      float enduranceDrain = m_currWindVelocity * m_enduranceMultiplier * Time.deltaTime;
      Health girlHealth = PlayerManager.GetComponent<Health>(ActorType.Girl);
      
      if (girlHealth != null) {

        DamageDef damageDef = new DamageDef("Wind Damage");
        damageDef.Damagetype = DamageType.Wind;
        damageDef.InitialDamage = enduranceDrain;
        
        girlHealth.GiveDamage(gameObject, damageDef, enduranceDrain);
      }
      
      m_currWindVelocity = (m_windDirection == GameDirection.LeftToRight) ? m_currWindVelocity : -m_currWindVelocity;
      
      for (int i = 0; i < m_particleSystems.Length; i++)
      {
        // Returns how many particles were copied, which bounds both the edit loop and the
        // write-back.
        int iParticlesAlive = m_particleSystems[i].GetParticles(m_particleBuffer);

        float particleVelocityMultiplier = 1.0f;
        ParticleWindProperties particleEffector = m_particleSystems[i].GetComponent<ParticleWindProperties>();
        if (particleEffector) {
          // A per-system multiplier from ParticleWindProperties overrides the default of 1.
          particleVelocityMultiplier = particleEffector.m_forceMultiplier;
        }
        
        Vector3 particleWindPushTransform = m_particleSystems[i].transform.eulerAngles;

        float currParticleVel = m_currWindVelocity * particleVelocityMultiplier;
        
        for (int j = 0; j < iParticlesAlive; j++) {
          // Replaces only the x component with the wind velocity, keeping each particle's y and z.
          // The vector is then rotated by the negated Euler angles of the system's transform.
          m_particleBuffer[j].velocity = Quaternion.Euler(-particleWindPushTransform) * new Vector3(currParticleVel, m_particleBuffer[j].velocity.y, m_particleBuffer[j].velocity.z);
        }
        
        // Writing back is required; edits to the buffer alone do not affect the live particles.
        m_particleSystems[i].SetParticles(m_particleBuffer, iParticlesAlive);
      }
    }
		
		// Update is called once per frame
		protected override void Update () 
    {
			base.Update();
		}
    
    private void Reset()
    {
      m_shape = TriggerShape.Box;
      m_triggerColor = new Color(0.7f, 0.8f, 1.0f, 0.4f);
      m_trackActors = true;
    }
	}
