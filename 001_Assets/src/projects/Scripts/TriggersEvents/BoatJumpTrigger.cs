/*
 * Event arguments that carry the Boat a game event refers to.
 */
using UnityEngine;

public class BoatEventArgs : GameEventArgs
{
    public Boat m_boat;

    public BoatEventArgs(Boat b)
    {
        m_boat = b;
    }
}
