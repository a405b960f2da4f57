/*
 * Pairs an AI with an integer threat level as a serializable record.
 */
using System;

[Serializable]
public class BeaconThreat {
    public BaseAI m_ai = null;
    public int m_threatLevel = 0;

    public BeaconThreat(BaseAI a, int t) {
        m_ai = a;
        m_threatLevel = t;
    }
}
