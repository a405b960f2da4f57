/*
 * Spawns the pieces of the selected costume and attaches them to this object's AttachmentNodes.
 * Setting Costume destroys the pieces spawned before. Clone adopts the attachments already under
 * this object, so a later change removes them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AttachmentNodes))]
public class PlayerCostume : MonoBehaviour
{
    [System.Serializable]
    public class CostumeAttachments
    {
        public List<GameObject> m_pieces;
    }

    public List<CostumeAttachments> m_costumeAttachments;

    [SerializeField]
    private CostumeType m_costume;

    private List<GameObject> m_activeCostumePieces;

    public CostumeType Costume
    {
        get { return m_costume; }
        set
        {
            m_costume = value;

            if (m_activeCostumePieces == null)
            {
                m_activeCostumePieces = new List<GameObject>();
            }

            foreach (GameObject item in m_activeCostumePieces)
            {
                Destroy(item);
            }

            m_activeCostumePieces.Clear();

            AttachmentNodes nodes = GetComponent<AttachmentNodes>();
            // The enum value indexes m_costumeAttachments, so its entries must follow CostumeType
            // order; a value past the list end throws.
            CostumeAttachments ca = m_costumeAttachments[(int)m_costume];
            foreach (var item in ca.m_pieces)
            {
                // Empty slots in a costume's piece list are skipped.
                if (item == null)
                    continue;

                GameObject inst = (GameObject)Instantiate(item);
                m_activeCostumePieces.Add(inst);

                Attachment attachment = inst.GetComponent<Attachment>();
                // Pieces without an Attachment component are still spawned and tracked, but they
                // stay unattached.
                if (attachment)
                {
                    attachment.Attach(nodes);
                }
            }
        }
    }

    public void Clone(PlayerCostume prevValues)
    {
        if (prevValues == null)
        {
            return;
        }

        // This assigns the field rather than the property, so nothing is spawned or destroyed
        // here. A null source leaves everything unchanged.
        m_costume = prevValues.m_costume;
        m_activeCostumePieces = new List<GameObject>();

        Attachment[] children = this.GetComponentsInChildren<Attachment>();
        foreach (Attachment child in children)
            m_activeCostumePieces.Add(child.gameObject);
    }
}
