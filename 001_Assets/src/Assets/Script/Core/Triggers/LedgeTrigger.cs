/*
 * Passes a character's ledge contact to its CharacterAnimBase. On entry and on every physics frame
 * of stay, it calls ProcessLedge with this trigger and the result of CheckDirection. On exit it
 * sets the character's ActiveLedgeTrigger to null. SetupNewTrigger adds a child "HangPos"
 * transform as the hang point. When reverse-entry jumping is on, the gizmo draws the part of the
 * box above that point.
 */
using UnityEngine;

public class LedgeTrigger : DirectionalTrigger
{
    public float m_relativeHeight = 1.0f;
    public Transform m_hangPosition = null;
    public bool m_allowPullUp = true;
    public bool m_allowDrop = true;
    public bool m_prohibitDropAttach = false;
    public bool m_guaranteed = false;
    public bool m_slideJumpOnly = false;
    public bool m_scrambleOnly = false;
    public bool m_prohibitScramble = false;
    public bool m_prohibitLedgeJump = false;
    public bool m_guaranteedScramble = false;
    public bool m_jumpWithoutIntent = false;
    public Transform m_parentToObject = null;

    // Jump Trigger
    public bool m_jumpOnReverseEntry = true;
    public float m_relativeJumpSpeed = 1.0f;
    public float m_jumpHangBorderTolerance = 0.1f;
    public Color m_jumpTriggerColor = new Color(0.9f, 0.0f, 0.3f, 0.7f);

    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();
        // The hang point starts at the trigger's origin as a child, so it moves with the trigger.
        // OnDrawGizmos skips the jump region while m_hangPosition is null.
        GameObject hangPos = new GameObject("HangPos");
        hangPos.transform.parent = transform;
        hangPos.transform.localPosition = Vector3.zero;
        m_hangPosition = hangPos.transform;
    }

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.1f, 1.0f, 0.1f, 0.4f);
        m_jumpTriggerColor = new Color(0.9f, 0.0f, 0.3f, 0.7f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // The base handler runs first, so m_skippedActor and m_currentTriggeringObj describe this
        // collider before they are read.
        if (m_skippedActor)
        {
            return;
        }

        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase == null)
        {
            return;
        }

        animBase.ProcessLedge(this, CheckDirection());
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
        if (m_skippedActor)
        {
            return;
        }
        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase == null)
        {
            return;
        }

        // This is sent again every physics frame while the character is inside, so a change of
        // direction reaches ProcessLedge without re-entering.
        animBase.ProcessLedge(this, CheckDirection());
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }
        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase != null)
        {
            // Exit writes null without checking which ledge the character currently holds, and no
            // direction check is made here.
            animBase.ActiveLedgeTrigger = null;
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (!m_jumpOnReverseEntry || m_hangPosition == null)
        {
            return;
        }

        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.color = m_jumpTriggerColor;

        Collider[] cols = gameObject.GetComponents<Collider>();
        // Only the first collider on the object is used; if it is not a BoxCollider, nothing extra
        // is drawn.
        Collider col = (cols.Length > 0) ? cols[0] : null;

        switch (m_shape)
        {
            case TriggerShape.Box:
                {
                    BoxCollider bCol = col as BoxCollider;
                    if (bCol != null)
                    {
                        Vector3 worldCenter = transform.position + bCol.center;
                        // For example, with the collider center at y 0, size y 2, the trigger at y
                        // 10 and the hang point at y 10.5: worldCenter.y is 10 and drawCenter.y is
                        // 0.5. topPoint is 1 and depth is 0.5, so the cube spans local y 0.5 to 1,
                        // from the hang point to the box top.
                        Vector3 drawCenter = new Vector3(bCol.center.x, m_hangPosition.position.y - worldCenter.y + bCol.center.y, bCol.center.z);
                        float height = bCol.size.y;
                        float topPoint = (height * 0.5f) + bCol.center.y;
                        float depth = topPoint - drawCenter.y;
                        drawCenter.y += depth * 0.5f;
                        Vector3 scale = bCol.size;
                        scale.y = depth;
                        Gizmos.DrawCube(drawCenter, scale);
                    }
                }
                break;
        }

        // The matrix is restored so that later gizmo drawing is not done in this trigger's local
        // space.
        Gizmos.matrix = Matrix4x4.identity;
    }
}
