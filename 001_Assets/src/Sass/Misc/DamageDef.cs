/*
 * Describes one kind of damage: its amounts, whether it kills outright or ragdolls, what the
 * camera and death reaction do, flags for states that are exempt from it, and a ragdoll force
 * setting. Values come in through the constructors or the public properties, which DamageDefList
 * fills from each JSON entry and reads back when saving. InitialDamage is the only property that
 * computes its result: it reports MAX_DAMAGE whenever InstaKill is set, whatever amount is stored.
 */
using UnityEngine;

public class DamageDef : Def
{
    /// <summary>
    /// Starts as an empty string rather than null, so a def built with the parameterless
    /// constructor still has a usable Description.
    /// </summary>
    private string m_description = string.Empty;
    private DamageType m_damageType;
    private bool m_instaKill;
    private bool m_ragdoll;
    private float m_initialDamage;
    private float m_damagePerSecond;
    private CameraDeathMode m_cameraMode;
    private CameraDeathEffect m_cameraEffect;
    private DeathReactionType m_reactionAnimation;
    private bool m_exemptionDangling;
    private bool m_exemptionLedgePullup;
    private bool m_exemptionWindCover;
    private bool m_exemptionTreading;
    private bool m_exemptionSwimming;
    private bool m_exemptionSubmerged;
    /// <summary>
    /// Defaults to None, the enum's zero member, until it is set or loaded.
    /// </summary>
    private RagdollForceReference m_ragdollForceRef;
    private float m_ragdollForce;

    public DamageDef() { }
    public DamageDef(string name) : base(name) { }
    /// <summary>
    /// Sets only the description, the type and the two amounts. All flags stay false, the enums
    /// stay at their zero members and the ragdoll force stays 0.
    /// </summary>
    public DamageDef(string name, string desc, DamageType type, float initialDamage, float damagePerSecond) : base(name)
    {
        m_description = desc;
        m_damageType = type;
        m_initialDamage = initialDamage;
        m_damagePerSecond = damagePerSecond;
    }

    /// <summary>
    /// This is a plain mutable static, so assigning to it changes the InitialDamage result of every
    /// insta-kill def at once. It is separate from DamageUtils.MaxDamage, although both are 100.
    /// </summary>
    public static float MAX_DAMAGE = 100f;

    public string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }

    public bool InstaKill
    {
        get { return m_instaKill; }
        set { m_instaKill = value; }
    }

    public bool Ragdoll
    {
        get { return m_ragdoll; }
        set { m_ragdoll = value; }
    }

    public DamageType Damagetype
    {
        get { return m_damageType; }
        set { m_damageType = value; }
    }

    public CameraDeathMode CameraMode
    {
        get { return m_cameraMode; }
        set { m_cameraMode = value; }
    }

    public CameraDeathEffect CameraEffect
    {
        get { return m_cameraEffect; }
        set { m_cameraEffect = value; }
    }

    public DeathReactionType ReactionType
    {
        get { return m_reactionAnimation; }
        set { m_reactionAnimation = value; }
    }

    public RagdollForceReference RagdollForceRef
    {
        get { return m_ragdollForceRef; }
        set { m_ragdollForceRef = value; }
    }

    public float RagdollForce
    {
        get { return m_ragdollForce; }
        set { m_ragdollForce = value; }
    }

    public float InitialDamage
    {
        get
        {
            // For example, with InstaKill true and 25 stored, the getter returns 100. The 25 is
            // kept and comes back once InstaKill is cleared.
            if (InstaKill)
                return MAX_DAMAGE;
            return m_initialDamage;
        }
        // Always stores the raw value, even while InstaKill is set.
        set { m_initialDamage = value; }
    }

    public float DamagePerSecond
    {
        get { return m_damagePerSecond; }
        set { m_damagePerSecond = value; }
    }

    public bool ExemptionDangling
    {
        get { return m_exemptionDangling; }
        set { m_exemptionDangling = value; }
    }

    public bool ExemptionLedgePullup
    {
        get { return m_exemptionLedgePullup; }
        set { m_exemptionLedgePullup = value; }
    }

    public bool ExemptionWindCover
    {
        get { return m_exemptionWindCover; }
        set { m_exemptionWindCover = value; }
    }

    public bool ExemptionTreading
    {
        get { return m_exemptionTreading; }
        set { m_exemptionTreading = value; }
    }

    public bool ExemptionSwimming
    {
        get { return m_exemptionSwimming; }
        set { m_exemptionSwimming = value; }
    }

    public bool ExemptionSubmerged
    {
        get { return m_exemptionSubmerged; }
        set { m_exemptionSubmerged = value; }
    }

    /// <summary>
    /// Save writes these members as their integer values (None 0, Velocity 1, Position 2) and Load
    /// casts those back, so reordering the members changes the meaning of data already saved.
    /// </summary>
    public enum RagdollForceReference
    {
        None,
        Velocity,
        Position
    }
}
