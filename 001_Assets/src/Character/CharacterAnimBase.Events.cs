/*
 * Applies gravity-well pull to a swimming, submerged character, tracks boat mounting and diving,
 * and draws debug gizmos and screen-edge warnings for the character animation controller.
 * DetectGravityWell asks the GravityWellSystem which wells affect the capsule centre and blends a
 * target position across them in list order. It claims or releases each well's ActivePlayer and
 * feeds the resulting step into AddAccumulatedMotion. The boat members keep CurrentBoat, add or
 * remove the character's weight on the boat and set the boating animator bool. The delegates
 * declare handler signatures for the controller's events.
 */
using UnityEngine;
using static MathUtils;


/// <summary>
/// Template for character animation controller containing motion related logic.
/// </summary>
/// 
public abstract partial class CharacterAnimBase : BasicAnimation
{
    #region Event Handlers

    public delegate void AutoparentHandler(AutoparentCharacter trigger, AutoparentEventArgs args);

	public delegate void FidgetInterruptHandler(CharacterAnimBase animCtrl, GameEventArgs args);

    public delegate void HunkerDownHandler(CharacterAnimBase animCtrl, WindCoverArgs args);

    public delegate void InteractionHandler(CharacterAnimBase animCtrl, InteractionArgs args);

    public delegate void KnockbackHandler(CharacterAnimBase animCtrl, KnockbackArgs args);

    public delegate void LedgeBrinkHandler(CharacterAnimBase animCtrl, LedgeDangleArgs args);

    public delegate void LedgeDangleHandler(CharacterAnimBase animCtrl, LedgeDangleArgs args);

    public delegate void RagdollHandler(CharacterAnimBase animCtrl, RagdollArgs args);

    public delegate void SwimTransitionHandler(CharacterAnimBase animCtrl, SwimTransitionArgs args);

    public delegate void WallStopHandler(CharacterAnimBase animCtrl, InteractionArgs args);

    public delegate void WindCoverHandler(CharacterAnimBase animCtrl, WindCoverArgs args);

    #endregion

    #region Gravity Well
    /// <summary>
    /// Detects and applies gravity well influence as an AccumulatedMotion.
    /// </summary>
    public void DetectGravityWell()
    {
        // Reset on every call, so it reflects only wells found this frame and stays zero on any
        // early exit.
        m_maxPoiInfluence = 0f;
        bool dragging = false;
        if (m_inputProxy == null)
            return;
        // Only when all three guards pass is the well system queried. A submerged miss or a failed
        // query reports OnSwimBubble(false), while a disabled ability or not swimming leaves the
        // bubble state untouched.
        if(m_canUseSwimBubbles)
        {
            if(IsSwimming)
            {
                if(IsSubmerged)
                {
                    Vector3 charOrigin = CharacterCapsuleCenterPoint;
                    GravityWellSystem gSys = Game.Acquire<GravityWellSystem>();
                    // The reused list is cleared so GetPointInfluence fills it with only this
                    // frame's wells.
                    m_pois.Clear();
                    if(gSys != null && gSys.GetPointInfluence(charOrigin, m_pois))
                    {
                        GravityWell poi = null;
                        if(m_pois != null && m_pois.Count > 0)
                        {
                            // Starts from the transform position rather than the capsule centre,
                            // and each well lerps from the previous well's result, so list order
                            // changes the outcome.
                            Vector3 finalPosition = transform.position;
                            foreach(GravityWell well in m_pois)
                            {
                                Vector3 focusPosition = well.GetFocusPosition();
                                Vector3 interestDirection = well.transform.position - charOrigin;
                                float separation = 0f;
                                if (well.m_horizontalDistance)
                                {
                                    separation = VectorUtils.HorizontalDistance(charOrigin, well.transform.position);
                                }
                                else
                                {
                                    separation = interestDirection.magnitude;
                                }
                                // Called once per well, so with several wells the last one in the
                                // list decides the final bubble state.
                                OnSwimBubble(separation < well.m_innerRadius);
                                

                                // Worked example: with outer radius 4 and separation 1, the curve
                                // is sampled at 0.75. At or beyond the outer radius, the sample
                                // input is zero or negative. The curve output is clamped wherever
                                // it is used as a lerp factor.
                                float influenceMultiplier = well.m_lerpCurve.Evaluate(1f - (separation / well.m_outerRadius));
                                
                                // Keeps the strongest well, whose strength multiplier later scales
                                // the pull speed.
                                if (influenceMultiplier > m_maxPoiInfluence)
                                {
                                    m_maxPoiInfluence = influenceMultiplier;
                                    poi = well;
                                }
                                finalPosition = Vector3.Lerp(finalPosition, focusPosition, Mathf.Clamp(influenceMultiplier, 0f, 1f));
							
								// This applies a second lerp on the same axis after the full 3D
								// lerp. With a factor of 0.5, x first moves 50% of the way and
								// then half of the rest, ending 75% of the way.
								if (well.m_affectX)
								{
									finalPosition.x = Mathf.Lerp(finalPosition.x, focusPosition.x, Mathf.Clamp(influenceMultiplier, 0f, 1f));
								}
								if (well.m_affectY)
								{
									finalPosition.y = Mathf.Lerp(finalPosition.y, focusPosition.y, Mathf.Clamp(influenceMultiplier, 0f, 1f));
								}
                                
								//Register character with well.
								if (influenceMultiplier > DEADZONE_H)
                                {
                                
                                    if(well.ActivePlayer == null)
                                    {
                                        well.ActivePlayer = gameObject;
										m_inputDelayTimer.StartTiming();
                                    }
								}
								else
								{
									// The well is released only if this character holds it, so
									// another character's claim is left alone.
									if(well.ActivePlayer == gameObject)
									{
										//unregister the character in this case.
										well.ActivePlayer = null;
									}
								}
                            
                            }
                            if(dragging)
                            {
                                finalPosition = new Vector3(charOrigin.x - (finalPosition.x - charOrigin.x), charOrigin.y - (finalPosition.y - charOrigin.y), charOrigin.z);
                            }
                            // Pull applies only with no desired speed and no jump request. It also
                            // needs the delay to have elapsed, the timer to be stopped, or the
                            // character to sit below the target, so an upward pull is never
                            // delayed.
                            if ((dragging || (m_inputProxy.GetDesiredSpeed() == 0f && !m_inputProxy.IsJumpRequested())) &&
								(m_inputDelayTimer.GetElapsed() > m_gravityWellInputDelay || !m_inputDelayTimer.IsTiming() || charOrigin.y < finalPosition.y || dragging))
                            {
                                float deltaTime = Time.deltaTime;
                                if (poi != null)
                                {
                                    // Worked example: the lerp factor is the frame time scaled by
                                    // the strongest well. A 0.016 frame with multiplier 5 gives
                                    // 0.08, so the character covers 8% of the remaining gap per
                                    // frame.
                                    deltaTime *= poi.m_strengthMultiplier;
                                }
                                // Z is held at the character's own depth, so the pull acts only in
                                // x and y.
                                Vector3 adjustedPosition = Vector3.Lerp(new Vector3(charOrigin.x, charOrigin.y, charOrigin.z), new Vector3(finalPosition.x, finalPosition.y, charOrigin.z), deltaTime);
                                // The step is measured from a fresh read of the capsule centre and
                                // goes through accumulated motion rather than moving the transform
                                // directly.
                                Vector3 actualMotion = adjustedPosition - CharacterCapsuleCenterPoint;
                                AddAccumulatedMotion(actualMotion);
                            }
                            
                        }
                    }
                    else
                    {
                        OnSwimBubble(false);
                    }
                }
                else
                {
                    OnSwimBubble(false);
                }
            }
        }
    }

    public void GravityWellDestroyed()
    {
    }
    #endregion
    #region AnimationInterface
    /// <summary>
    /// Reports the estimated position of the character, expressed via its center point and not the transform's center.
    /// </summary>
    /// <returns>Estimated position for observer.</returns>
    public override Vector3 ReportPosition()
    {
        return CharacterCenterPoint;
    }
    #endregion

    #region Boat
    public Boat CurrentBoat
    {
        get;
        set;
    }

    public bool IsOnABoat
    {
        get
        {
            return CurrentBoat != null;
        }
    }

    public BoatInfluence InfluencedByBoat
    {
        get;
        set;
    }

    /// <summary>
    /// If boating is disabled, nothing changes, not even CurrentBoat.
    /// </summary>
    public virtual void OnBoatEntered(Boat boat)
    {
        if (!m_canBoat)
        {
            return;
        }
        CurrentBoat = boat;
        CurrentBoat.AddWeight(m_boatingWeight);
        m_anim.SetBool(PARAM_BOATING, true);
    }

    /// <summary>
    /// Expects a prior OnBoatEntered. Weight is removed from CurrentBoat rather than the boat
    /// argument, so a null CurrentBoat throws.
    /// </summary>
    public virtual void OnBoatExited(Boat boat)
    {
        if (!m_canBoat)
        {
            return;
        }
        CurrentBoat.RemoveWeight(m_boatingWeight);
        CurrentBoat = null;
        m_anim.SetBool(PARAM_BOATING, false);
    }

    protected Vector3 GetBoatTransitionOffset(bool lockZ)
    {
        // This is the transition bone's offset from the root. With lockZ, its z is replaced by the
        // root's world z.
        Vector3 offset = m_boatTransitionBone.position - transform.position;
        if (lockZ)
        {
            offset.z = transform.position.z;
        }
        return offset;
    }

    public Transform BoatMountObject
    {
        get; set;
    }

    public void MatchBoatDive(bool lockZ)
    {
        if (!m_canBoat)
        {
            return;
        }
        // Subtracting the bone offset places the root so that the transition bone lands on the
        // mount object.
        Vector3 targetPosition = BoatMountObject.position - GetBoatTransitionOffset(lockZ);
        Vector3 actualPosition = transform.position;
        // Y always comes from the target. With lockZ, x follows the target and z stays put;
        // without it, x stays put and z follows the target.
        Vector3 finalPosition = new Vector3(lockZ ? targetPosition.x : actualPosition.x, targetPosition.y, lockZ ? actualPosition.z : targetPosition.z); ;
        // Worked example: with t = 0.02 × speed 10 = 0.2, the transform closes 20% of the gap each
        // frame. This writes the transform directly.
        transform.position = Vector3.Lerp(transform.position, finalPosition, Time.deltaTime * m_boatAnimLerpSpeed);
    }

    /// <summary>
    /// In the centre segment, a dive needs downward input below -0.5 and the boat's permission.
    /// Elsewhere, the boat decides an outward dive only when the character faces away from centre.
    /// </summary>
    public bool CanDiveFromBoat()
    {
        if (!m_canBoat || CurrentBoat == null)
        {
            return false;
        }
        if (CurrentBoat.IsInCenterSegment(transform))
        {
            return m_desiredVertical < -0.5f && CurrentBoat.CanDiveDownFromBoat(transform);
        }
        if(!CurrentBoat.IsFacingCenter(transform))
        {
            return CurrentBoat.ShouldDiveOutFromBoat(transform);
        }
        return false;
    }
    #endregion

    #region Debug
    /// <summary>
    /// Draws gizmos for debugging.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        // The two spheres show the wall-stop probe: one at probe height on the character, one
        // pushed forward by the probe distance.
        if (m_anim != null && m_anim.GetBool(PARAM_WALLSTOP))
        {
			Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position + (transform.up * m_wallStopHeight), m_wallStopRadius);
            Gizmos.DrawWireSphere(transform.position + (transform.up * m_wallStopHeight) + (transform.forward * m_wallStopDistance), m_wallStopRadius);
        }
        
        if (DoingTurn)
        {
            Gizmos.color = Color.magenta;
            Vector3 turnPoint = TurnPoint;
            turnPoint.y = transform.position.y;
            // The turn point is flattened to the character's height so the marker sits at foot
            // level.
            Gizmos.DrawSphere(turnPoint, 0.005f);
        }
		if (m_canSwim && m_canSwimCourseCorrect)
		{
			if (IsSwimming)
			{
				Vector3 footPoint = Vector3.zero;
				Vector3 centerPoint = Vector3.zero;
				m_charCtrl.GetCapsulePoints(ref footPoint, ref centerPoint);
				// The circle radius is capsule radius times the course-correct factor, and the
				// forward and back lines below are twice that length.
				DebugTools.DrawCircleOnZ(centerPoint, m_charCtrl.radius * m_courseCorrectRadiusFactor, 24, Color.white);


				Vector3 forwardPoint = centerPoint + (transform.forward * m_charCtrl.radius * m_courseCorrectRadiusFactor * 2f);
				Vector3 backwardPoint = centerPoint - (transform.forward * m_charCtrl.radius * m_courseCorrectRadiusFactor * 2f);

				Gizmos.color = Color.blue;
				Gizmos.DrawLine(centerPoint, forwardPoint);

				Gizmos.color = Color.red;
				Gizmos.DrawLine(centerPoint, backwardPoint);
			}
		}
        if (DisplayJumpTrajectories && m_jumpTrajectories != null)
        {
            foreach (TrajectoryRenderer node in m_jumpTrajectories)
            {
                node.DrawGizmos();
            }
        }
        // Extent markers appear only while the debug setting's integer is above zero.
        if (m_showCamExtents != null && m_showCamExtents.Integer > 0)
        {
            DrawScreenExtentViolationsGizmos();
        }

    }
    /// <summary>
    /// Draws the screen extent violations gizmos.
    /// </summary>
    protected void DrawScreenExtentViolationsGizmos()
    {
        Gizmos.color = ExtentGUIColor;
        if (ExtentsAreViolatedX)
        {
            // The marker sits one unit ahead of or behind the capsule centre along facing, on the
            // restricted side.
            Gizmos.DrawSphere(CharacterCapsuleCenterPoint + (transform.forward * (RestrictedDirectionX == CurrentDirection.Forward ? 1f : -1f)), 0.25f);
        }
        if (ExtentsAreViolatedY) 
        {
            Gizmos.DrawSphere(CharacterCapsuleCenterPoint + (Vector3.up * (RestrictedDirectionY == CurrentDirection.Forward ? 1f : -1f)), 0.25f);
        }
        // Restored so later gizmo code does not inherit the extent colour.
        Gizmos.color = Color.white;
    }
    /// <summary>
    /// Draws the screen extent violations GUI.
    /// </summary>
    protected void DrawScreenExtentViolationsGUI()
    {
        float width = Screen.width;
        float height = Screen.height;
        // Each band covers 5% of the screen edge. GUI y runs downward, so the top band starts at
        // zero.
        Rect leftExceeded = new Rect(0f, 0f, width * 0.05f, height);
        Rect rightExceeded = new Rect(width * 0.95f, 0f, width * 0.05f, height);
        Rect topExceeded = new Rect(0f, 0f, width, height * 0.05f);
        Rect bottomExceeded = new Rect(0f, height * 0.95f, width, height * 0.05f);
        GUI.color = Color.white;
        GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = ExtentGUIColor;
        if (ExtentsAreViolatedX)
        {
            if (RestrictedDirectionX == CurrentDirection.Forward)
            {
                GUI.Box(rightExceeded, "RIGHT EXT", style);
            }
            else
            {
                GUI.Box(leftExceeded, "LEFT EXT", style);
            }
        }
        if (ExtentsAreViolatedY)
        {
            if (RestrictedDirectionY == CurrentDirection.Forward)
            {
                GUI.Box(topExceeded, "TOP EXT", style);
            }
            else
            {
                GUI.Box(bottomExceeded, "BOTTOM EXT", style);
            }
        }
    }

    
    /// <summary>
    /// Subclasses can override this colour, which both the gizmos and the GUI labels use.
    /// </summary>
    protected virtual Color ExtentGUIColor
    {
        get
        {
            return Color.white;
        }
    }
    #endregion

}
