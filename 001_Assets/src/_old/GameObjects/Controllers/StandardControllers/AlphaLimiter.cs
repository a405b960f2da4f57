/*
 * Maps a strength to an alpha through a curve; with no curve, it logs an error and returns the
 * strength unchanged.
 */
using UnityEngine;

public class AlphaLimiter : MonoBehaviour
{    
    public AnimationCurve m_strengthToAlphaCurve;
    
    public float StrengthToAlpha(float strength)
    {
        if(m_strengthToAlphaCurve == null)
        {
            Logging.LogError("No alpha curve found to convert");
            return strength;
        }

        return m_strengthToAlphaCurve.Evaluate(strength);
    }   
}
