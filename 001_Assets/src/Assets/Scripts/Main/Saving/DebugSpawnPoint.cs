using UnityEngine;

// A start position for testing a level, given by one of the zone's checkpoints.
// After a respawn has restored the checkpoint, UpdateReferences finds it again
// by its UniqueObject id.
public class DebugSpawnPoint : MonoBehaviour {

    public Checkpoint m_checkpoint = null;

    private string m_checkpointUUID;

    void Start() {
        if (m_checkpoint == null) {
            return;
        }

        UniqueObject uo = m_checkpoint.GetComponent<UniqueObject>();
        if (uo == null) {
            uo = m_checkpoint.gameObject.AddComponent<UniqueObject>();
        }
        uo.GenerateUUID();
        m_checkpointUUID = uo.UUID;
    }

    public void UpdateReferences() {
        if (string.IsNullOrEmpty(m_checkpointUUID)) {
            return;
        }

        GameObject obj = RestoreSupport.GetUniqueGameObject(m_checkpointUUID);
        if (obj != null) {
            Checkpoint checkpoint = obj.GetComponent<Checkpoint>();
            if (checkpoint != null) {
                m_checkpoint = checkpoint;
            }
        }
    }
}
