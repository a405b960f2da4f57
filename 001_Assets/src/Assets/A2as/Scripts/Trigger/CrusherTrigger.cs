/*
 * Paired triggers that damage an object only when it touches both halves of a crusher at once.
 * Each half holds a link to the other. When an object enters one half while the other half is
 * already tracking it, the object's Health takes the initial damage of the def loaded in Start.
 * SetupNewTrigger builds and links the pair, and Start resolves the damage def from the database
 * by ID.
 */
using UnityEngine;

public class CrusherTrigger : TriggerBase
{
    public CrusherTrigger m_oppositeTrigger;

    [SerializeField]
    [HideInInspector]
    public int m_damageDefID = Def.DefaultValue;

    protected DamageDef m_damageDef = null;


    /// <summary>
    /// Renames this object as the bottom half and creates a top half on the Triggers layer under
    /// the same parent. The top half's local position is this trigger's world position plus two
    /// units up, and the two halves are linked to each other.
    /// </summary>
    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();

        gameObject.name = "CrusherTriggerBottom";

        var top = new GameObject("CrusherTriggerTop");
        top.layer = LayerMask.NameToLayer("Triggers");

        CrusherTrigger opp = top.AddComponent<CrusherTrigger>();
        opp.transform.parent = transform.parent;
        opp.transform.localPosition = transform.position + Vector3.up * 2.0f;


        m_oppositeTrigger = opp;
        m_oppositeTrigger.m_oppositeTrigger = this;
    }

    void Reset()
    {
        m_shape = TriggerShape.Box;
        m_trackActors = true;
        m_triggerColor = new Color(0.8f, 0.2f, 0f, 0.7f);
    }

    protected override void Start()
    {
        base.Start();

        if (m_oppositeTrigger == this)
        {
            Logging.LogError("Self referential Crusher Trigger found!");
        }

        // The def stays null when the ID is the default or the lookup fails, and then crushing
        // applies no damage.
        if (m_damageDefID != Def.DefaultValue)
        {
            var db = Game.AcquireDatabase<DamageDefDB>();
            if(db != null)
            {
                m_damageDef = db.Defs.FindByID(m_damageDefID) as DamageDef;
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        if (!m_currentTriggeringObj)
            return;

        //if a wall is crushing the end object
        if (m_oppositeTrigger != null && m_oppositeTrigger.IsTrackedActor(m_currentTriggeringObj.gameObject))
        {
            //if the opposing wall is also relevant
            Logging.Log(m_currentTriggeringObj.name + " got crushed!");
            Health health = m_currentTriggeringObj.GetComponent<Health>();
            if(health != null && m_damageDef != null)
            {
               health.GiveDamage(gameObject,m_damageDef, m_damageDef.InitialDamage);
            }
        }
    }
}
