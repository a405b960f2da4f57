using UnityEngine;

/* This should be used by branches with slightly more advanced behaviors than SpiritBranch. */
public class SpiritBranchHelper
{
    /* Determine if the object's <influence> transform is on the receiving end of the activator's spirit magic. */
    public static bool UnderTheInfluence(SpiritObject spiritObj, SpiritActivator activator, Transform influenceObject, float range)
    {
        /* Abort if we cannot complete the necessary operation.  */
        if (activator == null || influenceObject == null || !activator.CanInfluence)
        {
            // CanInfluence is read here, so in interact mode the interact input must also be held.
            return false;
        }
        
        /* If we are trying to move a different bone than the nearest one, return (to avoid flipping back and forth between two or more bones. */
        if (spiritObj == null || (activator.LastInfluencedObject != null && activator.LastInfluencedObject != spiritObj))
        {
            // Squared distances keep the same ordering as true distances without square roots.
            float lastObjDist = Vector3.SqrMagnitude(activator.ActivationPosition - activator.LastInfluencedObject.ActivationPosition);
            float currentObjDist = Vector3.SqrMagnitude(activator.ActivationPosition - spiritObj.ActivationPosition);
            
            // We have an object that is closer and not being used, abort (the player should be able to this object no matter where they are).
            if (currentObjDist > lastObjDist)
            {
                // Yields while the previously influenced object is strictly closer, so influence
                // does not flip between neighbouring objects each frame. Ties go to this object.
                return false;
            }
        }
        
        /* Get the distance in the x-y plane, and return the result. */
        Vector3 v3 = activator.ActivationPosition - influenceObject.position;
        // Depth is ignored, so only distance in the x-y plane counts.
        v3.z = 0.0f;
        // Compared against the squared range; a range of 2 admits squared distances below 4.
        if (v3.sqrMagnitude < MathUtils.Square(range))
        {
            // Claims the activator so other objects yield to this one until LateUpdate releases it
            // after the interaction ends.
            activator.LastInfluencedObject = spiritObj;
            return true;
        }
        
        return false;
    }
    
    public static void UpdateBranch(SpiritActivator activator, Transform influenceObject, AnimationCurve influenceCurve, Animator anim, float activeRange,
        float innerRange, float outerRange, float speed, string hParamName, string vParamName, float maxValueH = 1, float maxValueV = 1)
    {
        /* Get the values of the pseudo-parameters. */
        float currentHValue = anim.GetFloat(hParamName);
        // Each call nudges the current animator values rather than replacing them.
        float currentVValue = anim.GetFloat(vParamName);
        
        /* First, determine on a 2D plane the distance between the player and the point of influence. */ 
        Vector3 distanceVec = activator.ActivationPosition - influenceObject.position;
        distanceVec.z = 0.0f;
        float distance = distanceVec.magnitude;
        
        /* Evaluate a force based upon falloff. */
        float forceValue = 1.0f;
        // Full force within the inner range. Between the ranges the curve is sampled from 0 to 1,
        // so inner 1, outer 2 and distance 1.5 sample at 0.5. outerRange must exceed innerRange or
        // this divides by zero.
        if (distance > innerRange)
        {
            forceValue = influenceCurve.Evaluate((distance - innerRange) / (outerRange - innerRange));
        }
        
        /* Get the distance between the player and the plane of influence in the individual dimensions: x and y. */
        float planarDistanceX = activator.ActivationPosition.x - influenceObject.position.x;
        float planarDistanceY = activator.ActivationPosition.y - influenceObject.position.y;
        
        /* Update and clamp the values. */
        float newHValue = Mathf.Lerp(currentHValue, currentHValue + (planarDistanceX / activeRange), Time.deltaTime * speed * forceValue);
        float newVValue = Mathf.Lerp(currentVValue, currentVValue + (planarDistanceY / activeRange), Time.deltaTime * speed * forceValue);
        // Values are kept within plus or minus the maximum, so the maximums must not be negative.
        anim.SetFloat(hParamName, Mathf.Clamp(newHValue, -maxValueH, maxValueH));
        anim.SetFloat(vParamName, Mathf.Clamp(newVValue, -maxValueV, maxValueV));
    }
    
    public static void DrawInfluence (Transform influenceObject, float innerRange, float outerRange)
    {
        if (influenceObject != null)
        {
            DebugTools.DrawCircleOnZ(influenceObject.position, innerRange, 24, Color.magenta);
            DebugTools.DrawCircleOnZ(influenceObject.position, outerRange, 24, Color.cyan);
        }
    }
}
