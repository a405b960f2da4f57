using UnityEngine;

// An underwater point that pulls a submerged character towards its focus
// (an air bubble): inside m_outerRadius the pull follows m_lerpCurve, inside
// m_innerRadius the character is in the bubble. The character that is pulled
// registers itself as ActivePlayer.
public class GravityWell : PointOfInterestBase
{
    public bool m_affectX = true;

    public bool m_affectY = true;

    // Scales how fast the character is drawn to the focus
    public float m_strengthMultiplier = 1.0f;

    private GameObject m_activePlayer = null;

    private GravityWellSystem m_wellSystem = null;

    public GameObject ActivePlayer
    {
        get { return m_activePlayer; }
        set { m_activePlayer = value; }
    }

    protected override void Start()
    {
        m_wellSystem = Game.Acquire<GravityWellSystem>();
        if (m_wellSystem == null)
        {
            return;
        }

        m_wellSystem.RegisterPoint(this);
    }

    private void OnDestroy()
    {
        if (m_wellSystem != null)
        {
            m_wellSystem.UnregisterPoint(this);
        }

        if (m_activePlayer != null)
        {
            CharacterAnimBase character = m_activePlayer.GetComponent<CharacterAnimBase>();
            if (character != null)
            {
                character.GravityWellDestroyed();
            }
            m_activePlayer = null;
        }
    }
}
