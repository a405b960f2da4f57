/*
 * Spawns a copy of a prefab at a chosen position and rotation as a one-shot action. Placement
 * comes from m_instantiateLocation when it is set, otherwise from m_instantiatePos and
 * m_instantiateRot. Six subscription channels can adjust those two values relative to the copies
 * taken in Init. An optional box can veto the spawn, the new object gets a numbered name from a
 * counter shared by all instances of this task, and it can be reparented.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskInstantiateObject : CESActionTask
{
    public GameObject m_prefabToInstantiate = null;
    public Transform m_instantiateLocation = null;
    public string m_instantiateName;
    public Vector3 m_instantiatePos;
    public Vector3 m_instantiateRot = Vector3.zero;
    public Transform m_instantiateParent = null;
    /// <summary>
    /// When set, a spawn position outside this box skips the spawn but still completes the action.
    /// </summary>
    public BoxCollider m_instantiateClampBox = null;

    /// <summary>
    /// Baselines taken in Init; each axis handler passes them to the parent along with the live
    /// value.
    /// </summary>
    public Vector3 m_originalDestPos;
    public Vector3 m_originalDestRot;

    /// <summary>
    /// Static, so numbering runs across every instance of this task and is never reset here.
    /// </summary>
    private static int s_numInstantiated = 0;


    public override ActionTaskType GetTaskType() { return ActionTaskType.InstantiateObject; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_instantiate.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.InstantiateObject); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_instantiateLocation = theObject.ValidateCESMapping<Transform>("m_instantiateLocation", m_instantiateLocation);
        if (m_instantiateLocation)
        {
            referenceList.Add(new CESReferenceObject(m_instantiateLocation.gameObject, CESObjectType.Action));
        }
    }

    public override void MapSubscriptions()
    {
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position X", new CES2Action.SubscriptionDelegate(UpdatePosX)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position Y", new CES2Action.SubscriptionDelegate(UpdatePosY)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position Z", new CES2Action.SubscriptionDelegate(UpdatePosZ)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation X", new CES2Action.SubscriptionDelegate(UpdateRotX)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation Y", new CES2Action.SubscriptionDelegate(UpdateRotY)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation Z", new CES2Action.SubscriptionDelegate(UpdateRotZ)));
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        // Copied after base.Init and before any subscription update, so the baselines are the
        // authored values.
        m_originalDestPos = m_instantiatePos;
        m_originalDestRot = m_instantiateRot;
    }

    public void UpdatePosX(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiatePos.x, m_originalDestPos.x, theValue, method);
    }

    public void UpdatePosY(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiatePos.y, m_originalDestPos.y, theValue, method);
    }

    public void UpdatePosZ(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiatePos.z, m_originalDestPos.z, theValue, method);
    }

    public void UpdateRotX(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiateRot.x, m_originalDestRot.x, theValue, method);
    }

    public void UpdateRotY(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiateRot.y, m_originalDestRot.y, theValue, method);
    }

    public void UpdateRotZ(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_instantiateRot.z, m_originalDestRot.z, theValue, method);
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskInstantiateObject.DoWork");

        // Without a GamestateManager or a prefab, nothing is spawned and the action is not marked
        // complete.
        if (GamestateManager.HasInstance() && m_prefabToInstantiate != null)
        {
            // Subscriptions are refreshed before position and rotation are read, so published
            // values take effect for this spawn.
            m_parent.UpdateSubscriptions();

            Vector3 worldPos = (m_instantiateLocation != null ? m_instantiateLocation.position : m_instantiatePos);
            if (m_instantiateClampBox != null)
            {
                // The box test uses the collider's world position plus its center offset, with
                // half its size scaled by lossyScale as the half-extents; the box's rotation is
                // not applied. Example: size (4,2,4) at scale 1 gives half-extents (2,1,2).
                if (!MathUtils.IntersectionTest.CheckPointInBoundingBox(worldPos, m_instantiateClampBox.transform.position + m_instantiateClampBox.center,
                    Vector3.Scale(m_instantiateClampBox.size, m_instantiateClampBox.transform.lossyScale) * 0.5f))
                {
                    m_parent.ActionCompleted = true;
                    return;
                }
            }

            // Rotation follows the same choice as position: the location transform wins over the
            // Euler angles.
            Quaternion rot = (m_instantiateLocation != null ? m_instantiateLocation.rotation : Quaternion.Euler(m_instantiateRot));

            GameObject newObj = GamestateManager.Instance.InstantiateObject(m_prefabToInstantiate, worldPos, rot);

            // The counter is post-incremented, so the first spawn gets the suffix 0, as in Crate0,
            // then Crate1.
            if(m_instantiateName.Length > 0)
            {
                newObj.name = m_instantiateName + s_numInstantiated++;
            }
            else
            {
                newObj.name = m_prefabToInstantiate.name + s_numInstantiated++;
            }

            // Assigning transform.parent keeps the world pose set by the spawn.
            if (m_instantiateParent != null)
                newObj.transform.parent = m_instantiateParent;
            
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
    }
}
