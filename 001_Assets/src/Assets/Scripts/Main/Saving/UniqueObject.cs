using System;
using UnityEngine;

// Gives a zone object an id that survives its restore: RestoreSupport clones
// objects at checkpoints and maps the ids back to the live copies, so
// triggers, checkpoints and cameras keep their references through respawns.
public class UniqueObject : MonoBehaviour {

    [SerializeField]
    private string m_uuid;

    // the object is being replaced by its restored copy
    private bool m_isDeleting;

    // the object is the hidden backup a restore is made from
    private bool m_isOriginalReference;

    // the object is removed instead of restored on the next respawn
    private bool m_deleteOnRespawn;

    public string UUID {
        get { return m_uuid; }
    }

    // Gives the object an id if it has none yet (copies keep the id of their source)
    public void GenerateUUID() {
        if (string.IsNullOrEmpty(m_uuid)) {
            m_uuid = Guid.NewGuid().ToString();
        }
    }

    public bool IsDeleting {
        get { return m_isDeleting; }
        set { m_isDeleting = value; }
    }

    public bool IsOriginalReference {
        get { return m_isOriginalReference; }
        set { m_isOriginalReference = value; }
    }

    public bool DeleteOnRespawn {
        get { return m_deleteOnRespawn; }
        set { m_deleteOnRespawn = value; }
    }
}
