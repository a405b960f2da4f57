using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor node that groups other CES objects. Its children are found by this object's m_cesID, and
/// its own parent is m_subSystemID.
/// </summary>
[Serializable]
public class CES2SubSystem : CES2Object
{
    //a duplicate of the subsystem rectangle but for the return object connection
    public Rect m_rcUp;

    //whether this subsystem has been checked for Checkpoint complete tasks
    private bool m_isCheckpointed;

    //logic variables
    private List<CES2Object> m_childrenHierarchy = new List<CES2Object>();
    private List<CES2ConnectionInfo> m_connectionList = new List<CES2ConnectionInfo>();

    public CES2SubSystem(String name, CauseAndEffectSystem system)
    :base(name, system)
    {
        //the subsystem's connector for the Return object has a bit more space
        m_rcUp.x = 200;
        // Starting position of the Return connector rectangle; GetRect hands it out only while
        // AttachModeIsReturn is set.
        m_rcUp.y = 200;

        // Start in normal mode so GetRect returns m_rc.
        AttachModeIsReturn = false;
    }

    public override CESObjectType GetCESType ()
    {
        return CESObjectType.SubSystem;
    }

    public override void GatherReferences (ref List<CESReferenceObject> referenceList)
    {
       
    }

    /// <summary>
    /// A subsystem has no timers and no task, so both timer checks and GetTask report nothing.
    /// </summary>
    public override bool CanDoPreTimer ()
    {
        return false;
    }

    public override bool CanDoPostTimer ()
    {
        return false;
    }

    public override Color GetDefaultColor ()
    {
        //if this object is mighlighted from a drag drop operation, specially color it
        if(DragHilited)
            return Color.magenta;

        return new Color(0.65f, 0.30f, 0.50f);
    }


	public override CESTask GetTask()
	{
		return null;
	}

	public override float WindowWidth
	{
		get
		{
			return 180;
		}
	}

    public override float WindowHeight
    {
        get
        {
            return 120;
        }
    }

    public override Rect EditButtonRect
    {
        get    
        {
            return new Rect(14, 25, 150, 18);
        }
    }

    public override Rect ExpandButtonRect
    {
        get
        {
            return new Rect(14, 55, 150, 18);
        }
    }    

    public override Rect ConnButtonRect
    {
        get
        {
            return new Rect(78, 85, 24, 24); //30x30 was making the sub system window too wide
        }
    } 

    public override Rect TaskIconRect
    {
        get
        {
            return new Rect(6, 82, 32, 32);
        }
    }

    //Return conditions Accessors
    public float ReturnWindowWidth
    {
        get
        {
            return base.WindowWidth;
        }
    }

    public float ReturnWindowHeight
    {
        get
        {
            return base.WindowHeight;
        }
    }

    public Rect ReturnButtonRect
    {
        get
        {
            return new Rect(4, 18, 150, 18);
        }
    }

    public Rect ReturnConnButtonRect
    {
        get
        {
            return new Rect(68, 45, 24, 24); //30x30 was making the sub system window too wide
        }
    }
    //

    //Logic Accessors
    public bool DragHilited
    {
        get; set;
    }

    //sets/gets whether this object is in Attach Return mode in the CES window
    public bool AttachModeIsReturn
    {
        get; set;
    }

    public List<CES2Object> HierarchyList
    {
        get
        {
            return m_childrenHierarchy;
        }
    }
    //

    public void DeleteChildren()
    {
        List<CES2Object> children = new List<CES2Object>();
        // Only the direct children, those whose SubSystemID equals this object's id.
        System.GetObjectsOfSubSystem(m_cesID, ref children);

        foreach(CES2Object child in children)
        {
            System.RemoveObject(child, true);
        }
    }

    //set all the sub system's children's Parent to this sub system's parent
    public void PromoteChildren()
    {
        List<CES2Object> children = new List<CES2Object>();
        System.GetObjectsOfSubSystem(m_cesID, ref children);

        foreach(CES2Object child in children)
        {
            // m_subSystemID is this subsystem's own parent, so the children move up one level and
            // stay in the same graph.
            child.SubSystemID = m_subSystemID;
        }

    }

    //duplicating this object in a different CES should also duplicate all its children in the new CES
    //the newParent is the SubSystem ID the parent of the origial subsystem (for doing nested subsystems)
    //the newSystem is the CES where the items should go
    public void DuplicateChildren(int newParent, CauseAndEffectSystem newSystem)
    {
        List<CES2Object> children = new List<CES2Object>();
        // Children are read from this subsystem's current System, and their copies are created in
        // newSystem.
        System.GetObjectsOfSubSystem(m_cesID, ref children);

        //we have to remap each object's id once the new ID is known, so we will have to
        //store this remap information in a list until the loop is done
        List<PrereqRemapping> remappingList = new List<PrereqRemapping>();

        List<CES2Object> newChildren = new List<CES2Object>();

        //duplicate each child, new id and setting the parent
        foreach(CES2Object child in children)
        {
            CES2Object copy = newSystem.DuplicateObject(child);
            // Only the direct children are reparented; each copy keeps its own m_cesID as parent
            // id for anything below it.
            copy.SubSystemID = newParent;            

            newChildren.Add(copy);

            //record the remapping for later
            remappingList.Add(new PrereqRemapping(child.m_cesID, copy.m_cesID));
        }

        //do the remap on all child copies        
        foreach(CES2Object copyChild in newChildren)
        {
            for (int i = 0; i < copyChild.PrerequisiteList.Count; i++)
            {                          
                int prereq = copyChild.PrerequisiteList[i];

                PrereqRemapping r = remappingList.Find(p=>p.m_oldID == prereq);     
                // A prerequisite pointing outside the copied children has no remapping and keeps
                // its old id.
                if(r != null)
                {
                    copyChild.ReplacePrerequisite(i, r.m_newID);                    
                } 
                       
            }                            
        }
    }

    public void DisableSystem(bool disable)
    {
        List<CES2Object> children = new List<CES2Object>();
        System.GetObjectsOfSubSystem(m_cesID, ref children);

        foreach(CES2Object child in children)
        {
            child.m_disabled = disable;
            // Recursing into nested subsystems makes the flag cover the whole subtree, not just
            // the direct children.
            if(child.IsSubSystem)
            {
                CES2SubSystem subSys = child as CES2SubSystem;
                subSys.DisableSystem(disable);
            }
        }
    }

    public override Rect GetRect()
    {
        // While attaching a Return connection the node reports the Return connector's rectangle,
        // so hit tests use it instead of the main window.
        if(AttachModeIsReturn)
            return m_rcUp;
        else
            return m_rc;
    }

    public void AddToHierarchy(CES2Object child)
    {
        //hack to fix old controllers not initializing this list
        if(m_childrenHierarchy == null)
            m_childrenHierarchy = new List<CES2Object>();           

        m_childrenHierarchy.Add(child);
    }

    public void ClearHierarchy()
    {
        //hack to fix old controllers not initializing this list
        if(m_childrenHierarchy == null)
            m_childrenHierarchy = new List<CES2Object>();

        m_childrenHierarchy.Clear();
    }

    public List<CES2ConnectionInfo> ConnectionList
    {
        get
        {
            return m_connectionList;
        }
    }    

    public void AddConnection(CES2ConnectionInfo conn)
    {
        //hack to fix old controllers not initializing list
        if(m_connectionList == null)
            m_connectionList = new List<CES2ConnectionInfo>();

        m_connectionList.Add(conn);
    }

    public void ClearConnections()
    {
        //hack to fix old controllers not initializing list
        if(m_connectionList == null)
            m_connectionList = new List<CES2ConnectionInfo>();        

        m_connectionList.Clear();
    }

    public bool IsCheckpointed
    {
        get
        {
            return m_isCheckpointed;
        }
        set
        {
            m_isCheckpointed = value;
        }
    }

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_subsystem_gen.png";	
	}
}
