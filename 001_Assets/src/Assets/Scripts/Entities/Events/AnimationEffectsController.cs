/*
 * Spawns and stops configured effects on this game object in response to animation events and
 * animator state changes. Each serialized Response holds a play rule and a stop rule. Each rule is
 * triggered either by an animation event whose string parameter matches a name, or by a transition
 * into or out of a watched state, and can be thinned out by a counter or by random suppression.
 * The component forwards its lifecycle to the responses: Awake validates and hashes names, Update
 * prunes effects destroyed elsewhere, and OnDestroy fades and releases them. Transitions arrive
 * through the BasicAnimation AnimStateChanged event, which is subscribed in OnEnable and removed
 * in OnDisable, and every response is offered play first, then stop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MIVIRO {
    /// <summary>
    /// Owns the response list and fans each incoming animation signal out to every response in list
    /// order.
    /// </summary>
    public class AnimationEffectsController : EventEffectsController {
        /// <summary>
        /// Marker attribute limited to methods; it declares no members of its own.
        /// </summary>
        [System.AttributeUsage(System.AttributeTargets.Method)]
        public class AnimationEffectsCallbackAttribute : Attribute {
        }

        /// <summary>
        /// Direction-normalised view of one animator state change: the source is the state being
        /// left and the destination the state being entered, whichever side reported the change.
        /// </summary>
        public class AnimationTransition {
            public enum StageType {
                Begin,  ///< Respond first, then proceed with animation transition
                End,    ///< Proceed with transition first, then respond
            }
            public AnimationTransition(int srcStateHash, int dstStateHash, StageType stage) {
                SourceStateHash = srcStateHash;
                DestinationStateHash = dstStateHash;
                Stage = stage;
            }

            /// <summary>
            /// Maps the four change types onto a transition. Enter variants are reported by the
            /// entered state, so its hash becomes the destination; Exit variants are reported by
            /// the left state, so its hash becomes the source. The Transition variants become Begin
            /// and the plain ones End. For example, Exit reported by state A with other state B
            /// gives source A, destination B, stage End. Any other change type throws
            /// NotImplementedException.
            /// </summary>
            public static AnimationTransition FromAnimStateArgs(AnimStateArgs a) {
                int src;
                int dst;
                AnimationTransition.StageType stage;

                switch (a.m_changeType) {
                    case AnimStateChangeType.EnterTransition: {
                        src = a.m_otherAnimHash;
                        dst = a.m_animHash;
                        stage = AnimationTransition.StageType.Begin;
                        break;
                    }
                    case AnimStateChangeType.Enter: {
                        src = a.m_otherAnimHash;
                        dst = a.m_animHash;
                        stage = AnimationTransition.StageType.End;
                        break;
                    }
                    case AnimStateChangeType.ExitTransition: {
                        src = a.m_animHash;
                        dst = a.m_otherAnimHash;
                        stage = AnimationTransition.StageType.Begin;
                        break;
                    }
                    case AnimStateChangeType.Exit: {
                        src = a.m_animHash;
                        dst = a.m_otherAnimHash;
                        stage = AnimationTransition.StageType.End;
                        break;
                    }
                    default: {
                        throw new NotImplementedException(a.m_changeType.ToString());
                    }
                }

                return new AnimationTransition(src, dst, stage);
            }

            /// <summary>
            /// Setters are private, so a transition cannot change after construction.
            /// </summary>
            public int SourceStateHash {
                get { return m_srcStateHash; }
                private set { m_srcStateHash = value; }
            }
            public int DestinationStateHash {
                get { return m_dstStateHash; }
                private set { m_dstStateHash = value; }
            }

            public AnimationTransition.StageType Stage {
                get { return m_stage; }
                private set { m_stage = value; }
            }

            private int m_srcStateHash;
            private int m_dstStateHash;
            private AnimationTransition.StageType m_stage;
        }

        #region Serialized Members
        /// <summary>
        /// Configured responses; every lifecycle and signal method walks this list by index, so a
        /// null list makes Awake throw.
        /// </summary>
        [SerializeField]
        private List<AnimationEffectsController.Response> m_responses;
        #endregion // Serialized Members

        #region Serializable Response
        /// <summary>
        /// One configured effect rule. Names, suppression settings and effect references come from
        /// serialization, while the hashes, counters, tracked effects and callback further down
        /// exist only at runtime. They are built by Awake(owner), which must run before any TryPlay
        /// or TryStop.
        /// </summary>
        [System.Serializable]
        public class Response {
            public const string s_animationStateNameAnyState = "AnyState";
            public const string s_animationStateNameNone = "None";
            /// <summary>
            /// Putting this name in a play or stop state-name list turns the other end of the
            /// transition into a wildcard.
            /// </summary>
            public static readonly int s_animationStateHashAnyState = Animator.StringToHash(s_animationStateNameAnyState);
            public const int s_animationStateHashNone = -542986255;

            /// <summary>
            /// Lower bounds enforced by Validate. A counter mode needs a value of at least 1 so the
            /// modulo in the suppression checks never divides by zero; a probability must lie
            /// within [0, 1].
            /// </summary>
            public const int s_suppressionSkipMin = 1;
            public const int s_suppressionPlayMin = 1;
            public const float s_suppressionProbabilityMin = 0.0f;
            public const float s_suppressionProbabilityMax = 1.0f;

            /// <summary>
            /// None never triggers. AnimationEvent matches only animation events, and the four
            /// state variants match only transitions: they pick entering or leaving the watched
            /// state, and the Begin or End stage.
            /// </summary>
            public enum ActivationType {
                None,
                AnimationEvent,
                AnimationStateOnEnterBegin,
                AnimationStateOnLeaveBegin,
                AnimationStateOnEnterEnd,
                AnimationStateOnLeaveEnd
            }

            /// <summary>
            /// Chooses where Play sends the effect: under the dynamic-objects container, under the
            /// source bone, or through the owner's surface lookup with m_surfaceEffects.
            /// </summary>
            public enum ParentageType {
                None,
                Bone,
                Surface
            }

            public enum SuppressionType {
                None,
                ProhibitEveryNth,
                PermitEveryNth,
                Probability
            }

            public const string s_skeletonBoneNone = "None";
            /// <summary>
            /// A callback method name equal to this disables the callback in Awake.
            /// </summary>
            public const string s_callbackMethodNameNone = "None";

            #region Serialized Members
            [SerializeField]
            private string m_name = string.Empty;

            [SerializeField]
            private ActivationType m_playActivation;
            [SerializeField]
            private string m_playEventName = string.Empty;
            /// <summary>
            /// State watched by the play rule; enter activations need it as the destination, leave
            /// activations as the source.
            /// </summary>
            [SerializeField]
            private string m_playStateName = string.Empty;
            /// <summary>
            /// Accepted states for the other end of the transition; an empty list never matches,
            /// and "AnyState" accepts every state.
            /// </summary>
            [SerializeField]
            private List<string> m_playStateNames = new List<string>();
            [SerializeField]
            private SuppressionType m_playSuppression;
            /// <summary>
            /// Read according to m_playSuppression: N for the every-Nth modes (truncated to int),
            /// or the chance of suppression for Probability.
            /// </summary>
            [SerializeField]
            private float m_playSuppressionValue;

            /// <summary>
            /// The stop rule fields mirror the play rule fields above and are matched the same way.
            /// </summary>
            [SerializeField]
            private ActivationType m_stopActivation;
            [SerializeField]
            private string m_stopEventName = string.Empty;
            [SerializeField]
            private string m_stopStateName = string.Empty;
            [SerializeField]
            private List<string> m_stopStateNames = new List<string>();
            [SerializeField]
            private SuppressionType m_stopSuppression;
            [SerializeField]
            private float m_stopSuppressionValue;

            /// <summary>
            /// Required by Validate for every parentage; its transform chain plus the two offsets
            /// gives the spawn pose.
            /// </summary>
            [SerializeField]
            private Transform m_sourceBone;
            [SerializeField]
            private Vector3 m_sourceBonePositionOffset = Vector3.zero;
            /// <summary>
            /// Euler angles, turned into a quaternion with Quaternion.Euler when Play computes the
            /// pose.
            /// </summary>
            [SerializeField]
            private Vector3 m_sourceBoneRotationOffset = Vector3.zero;
            [SerializeField]
            private ParentageType m_parentage;
            [SerializeField]
            private Effect m_effect;

            [SerializeField]
            private SurfaceEffectTable m_surfaceEffects;

            /// <summary>
            /// Together with m_callbackMethodName, names a parameterless void method that is
            /// invoked after each play that is not suppressed.
            /// </summary>
            [SerializeField]
            private MonoBehaviour m_callbackTarget;
            [SerializeField]
            private string m_callbackMethodName;
            #endregion // Serialized Members

            /// <summary>
            /// Validates first, so a misconfigured response throws before any runtime state is
            /// built. State names are hashed with Animator.StringToHash so that transition checks
            /// compare ints. When a target is set and the name is not "None", the named method is
            /// bound as an Action, and CreateDelegate throws if it cannot be bound. Otherwise a
            /// no-op is stored so that TryPlay can invoke the callback without a null check.
            /// </summary>
            public virtual void Awake(AnimationEffectsController owner) {
                Validate();

                this.m_owner = owner;
                this.m_playStateHash = Animator.StringToHash(m_playStateName);
                this.m_playStateHashes = new List<int>(m_playStateNames.Count);
                for(int ii = 0; ii < m_playStateNames.Count; ++ii) {
                    m_playStateHashes.Add(Animator.StringToHash(m_playStateNames[ii]));
                }
                this.m_stopStateHash = Animator.StringToHash(m_stopStateName);
                this.m_stopStateHashes = new List<int>(m_stopStateNames.Count);
                for(int ii = 0; ii < m_stopStateNames.Count; ++ii) {
                    m_stopStateHashes.Add(Animator.StringToHash(m_stopStateNames[ii]));
                }
                this.m_effects = new List<EffectController>();
                this.m_callback = (null != m_callbackTarget && s_callbackMethodNameNone != m_callbackMethodName) ? (Action)Delegate.CreateDelegate(typeof(Action), m_callbackTarget, m_callbackMethodName) : () => {};
            }

            /// <summary>
            /// Stop iterates m_effects, so the effects still tracked are faded before the list is
            /// nulled; the hash lists and owner are released afterwards.
            /// </summary>
            public virtual void Destroy() {
                this.m_callback = null;

                this.Stop();

                this.m_effects = null;

                this.m_stopStateHashes.Clear();
                this.m_stopStateHashes = null;
                this.m_stopStateHash = 0;

                this.m_playStateHashes.Clear();
                this.m_playStateHashes = null;
                this.m_playStateHash = 0;

                this.m_owner = null;
            }

            /// <summary>
            /// Throws on the first invalid setting: a play or stop suppression value out of range,
            /// a missing source bone, a missing effect for None or Bone parentage, or a missing
            /// surface table for Surface parentage. Unknown enum values throw
            /// NotImplementedException.
            /// </summary>
            public void Validate() {
                switch (this.m_playSuppression) {
                    case SuppressionType.None: {
                        break;
                    }
                    case SuppressionType.ProhibitEveryNth:
                    case SuppressionType.PermitEveryNth: {
                        if (this.m_playSuppressionValue < s_suppressionPlayMin) {
                            throw new ArgumentOutOfRangeException("m_playSuppressionValue for Response[" + this.m_name + "] is less than 1!");
                        }
                        break;
                    }
                    case SuppressionType.Probability: {
                        if (this.m_playSuppressionValue < s_suppressionProbabilityMin || s_suppressionProbabilityMax < this.m_playSuppressionValue) {
                            throw new ArgumentOutOfRangeException("m_playSuppressionValue for Response[" + this.m_name + "] is not within [0...1]!");
                        }
                        break;
                    }
                    default: {
                        throw new NotImplementedException(this.m_playSuppression.ToString());
                    }
                }

                switch (this.m_stopSuppression) {
                    case SuppressionType.None: {
                        break;
                    }
                    case SuppressionType.ProhibitEveryNth:
                    case SuppressionType.PermitEveryNth: {
                        if (this.m_stopSuppressionValue < s_suppressionPlayMin) {
                            throw new ArgumentOutOfRangeException("m_stopSuppressionValue for Response[" + this.m_name + "] is less than 1!");
                        }
                        break;
                    }
                    case SuppressionType.Probability: {
                        if (this.m_stopSuppressionValue < s_suppressionProbabilityMin || s_suppressionProbabilityMax < this.m_stopSuppressionValue) {
                            throw new ArgumentOutOfRangeException("m_stopSuppressionValue for Response[" + this.m_name + "] is not within [0...1]!");
                        }
                        break;
                    }
                    default: {
                        throw new NotImplementedException(this.m_stopSuppression.ToString());
                    }
                }

                if (null == this.m_sourceBone ) {
                    throw new ArgumentNullException("m_sourceBone for Response[" + this.m_name + "] is null!");
                }

                switch (this.m_parentage) {
                    case ParentageType.None:
                    case ParentageType.Bone: {
                        if (null == this.m_effect) {
                            throw new ArgumentNullException("m_effect for Response[" + this.m_name + "] is null!");
                        }
                        break;
                    }
                    case ParentageType.Surface: {
                        if (null == this.m_surfaceEffects) {
                            throw new ArgumentNullException("m_surfaceEffects for Response[" + this.m_name + "] is null!");
                        }
                        break;
                    }
                    default: {
                        throw new NotImplementedException(this.m_parentage.ToString());
                    }
                }
            }

            /// <summary>
            /// Walks backwards so RemoveAt does not shift entries that are not yet visited. Unity
            /// makes a destroyed component compare equal to null, which is how effects destroyed
            /// elsewhere are spotted.
            /// </summary>
            public void OnUpdate() {
                for(int ii = this.m_effects.Count-1; -1 < ii; --ii) {
                    if (null == this.m_effects[ii]) {
                        // Something Destroy()ed it outside of our knowledge; Remove our reference to it
                        this.m_effects.RemoveAt(ii);
                    }
                }
            }

            /// <summary>
            /// The rule is checked before suppression, so the counters advance only on matching
            /// events. The effect plays and the callback runs only when both checks pass.
            /// </summary>
            public void TryPlay(AnimationEvent e) {
                if (!IsPlayRequirementSatisfied(e)) {
                    return;
                }
                if (ShouldSuppressPlayback()) {
                    return;
                }
                this.Play();
                m_callback();
            }

            /// <summary>
            /// Same sequence as the event overload, matched against a transition instead.
            /// </summary>
            public void TryPlay(AnimationTransition a) {
                if (!IsPlayRequirementSatisfied(a)) {
                    return;
                }
                if (ShouldSuppressPlayback()) {
                    return;
                }
                this.Play();
                m_callback();
            }

            /// <summary>
            /// Fades every tracked effect when the stop rule matches and stop suppression allows
            /// it; no callback is invoked.
            /// </summary>
            public void TryStop(AnimationEvent e) {
                if (!IsStopRequirementSatisfied(e)) {
                    return;
                }
                if (ShouldSuppressStoppage()) {
                    return;
                }

                this.Stop();
            }

            /// <summary>
            /// Same sequence as the event overload, matched against a transition.
            /// </summary>
            public void TryStop(AnimationTransition a) {
                if (!IsStopRequirementSatisfied(a)) {
                    return;
                }
                if (ShouldSuppressStoppage()) {
                    return;
                }

                this.Stop();
            }

            /// <summary>
            /// Only AnimationEvent activation can match an event, and the event's string parameter
            /// must equal m_playEventName exactly.
            /// </summary>
            private bool IsPlayRequirementSatisfied(AnimationEvent e) {
                bool satisfied = false;
                if (ActivationType.AnimationEvent == m_playActivation) {
                    satisfied = e.stringParameter == m_playEventName;
                }
                return satisfied;
            }

            /// <summary>
            /// Enter modes need the watched state as the destination and the source listed; Leave
            /// modes need the watched state as the source and the destination listed. Example:
            /// watched Jump with list [Idle] and OnEnterEnd matches the End stage of Idle to Jump.
            /// It does not match Run to Jump, or the Begin stage of Idle to Jump.
            /// </summary>
            private bool IsPlayRequirementSatisfied(AnimationTransition t) {
                bool satisfied = false;

                switch (this.m_playActivation) {
                    case ActivationType.None:
                    case ActivationType.AnimationEvent:
                        break; // Never correct depending on transition!
                    case ActivationType.AnimationStateOnEnterBegin:
                        satisfied = t.Stage == AnimationTransition.StageType.Begin
                            && m_playStateHash == t.DestinationStateHash
                            && (m_playStateHashes.Contains(s_animationStateHashAnyState)
                                || m_playStateHashes.Contains(t.SourceStateHash));
                        break;
                    case ActivationType.AnimationStateOnEnterEnd:
                        satisfied = t.Stage == AnimationTransition.StageType.End
                            && m_playStateHash == t.DestinationStateHash
                            && (m_playStateHashes.Contains(s_animationStateHashAnyState)
                                || m_playStateHashes.Contains(t.SourceStateHash));
                        break;
                    case ActivationType.AnimationStateOnLeaveBegin:
                        satisfied = t.Stage == AnimationTransition.StageType.Begin
                            && m_playStateHash == t.SourceStateHash
                            && (m_playStateHashes.Contains(s_animationStateHashAnyState)
                                || m_playStateHashes.Contains(t.DestinationStateHash));
                        break;
                    case ActivationType.AnimationStateOnLeaveEnd:
                        satisfied = t.Stage == AnimationTransition.StageType.End
                            && m_playStateHash == t.SourceStateHash
                            && (m_playStateHashes.Contains(s_animationStateHashAnyState)
                                || m_playStateHashes.Contains(t.DestinationStateHash));
                        break;
                    default:
                        throw new System.NotImplementedException(m_playActivation.ToString());
                }

                return satisfied;
            }

            /// <summary>
            /// With ProhibitEveryNth and N=3, successive calls give counter values 1, 2, 0, so
            /// every third matching play is suppressed; N=1 suppresses all. PermitEveryNth with N=3
            /// suppresses the first two and allows the third; N=1 allows all. A value of 2.9
            /// behaves as 2. Probability suppresses when Random.value is below the value, so 0
            /// never suppresses.
            /// </summary>
            private bool ShouldSuppressPlayback() {
                bool suppress = false;

                switch(this.m_playSuppression) {
                    case SuppressionType.None: {
                        suppress = false;
                        break;
                    }
                    case SuppressionType.ProhibitEveryNth: {
                        // Pre-increment then modulo keeps the counter within 0 to N-1.
                        m_playSuppressionCounter = (++m_playSuppressionCounter) % (int)m_playSuppressionValue;
                        suppress = m_playSuppressionCounter == 0;
                        break;
                    }
                    case SuppressionType.PermitEveryNth: {
                        m_playSuppressionCounter = (++m_playSuppressionCounter) % (int)m_playSuppressionValue;
                        suppress = m_playSuppressionCounter != 0;
                        break;
                    }
                    case SuppressionType.Probability: {
                        suppress = UnityEngine.Random.value < m_playSuppressionValue;
                        break;
                    }
                    default: {
                        throw new NotImplementedException(m_playSuppression.ToString());
                    }
                }

                return suppress;
            }

            /// <summary>
            /// Same rule as the play event check, using the stop activation and event name.
            /// </summary>
            private bool IsStopRequirementSatisfied(AnimationEvent e) {
                bool satisfied = false;
                if (ActivationType.AnimationEvent == m_stopActivation) {
                    satisfied = e.stringParameter == m_stopEventName;
                }
                return satisfied;
            }

            /// <summary>
            /// Same matching as the play transition check, using the stop state hash and list.
            /// </summary>
            private bool IsStopRequirementSatisfied(AnimationTransition t) {
                bool satisfied = false;

                switch (this.m_stopActivation) {
                    case ActivationType.None:
                    case ActivationType.AnimationEvent:
                        break; // Never correct depending on transition!
                    case ActivationType.AnimationStateOnEnterBegin:
                        satisfied = t.Stage == AnimationTransition.StageType.Begin
                            && m_stopStateHash == t.DestinationStateHash
                            && (m_stopStateHashes.Contains(s_animationStateHashAnyState)
                                || m_stopStateHashes.Contains(t.SourceStateHash));
                        break;
                    case ActivationType.AnimationStateOnEnterEnd:
                        satisfied = t.Stage == AnimationTransition.StageType.End
                            && m_stopStateHash == t.DestinationStateHash
                            && (m_stopStateHashes.Contains(s_animationStateHashAnyState)
                                || m_stopStateHashes.Contains(t.SourceStateHash));
                        break;
                    case ActivationType.AnimationStateOnLeaveBegin:
                        satisfied = t.Stage == AnimationTransition.StageType.Begin
                            && m_stopStateHash == t.SourceStateHash
                            && (m_stopStateHashes.Contains(s_animationStateHashAnyState)
                                || m_stopStateHashes.Contains(t.DestinationStateHash));
                        break;
                    case ActivationType.AnimationStateOnLeaveEnd:
                        satisfied = t.Stage == AnimationTransition.StageType.End
                            && m_stopStateHash == t.SourceStateHash
                            && (m_stopStateHashes.Contains(s_animationStateHashAnyState)
                                || m_stopStateHashes.Contains(t.DestinationStateHash));
                        break;
                    default:
                        throw new System.NotImplementedException(m_stopActivation.ToString());
                }
                return satisfied;
            }

            /// <summary>
            /// Same modes as ShouldSuppressPlayback, with the stop value and a separate stop
            /// counter.
            /// </summary>
            private bool ShouldSuppressStoppage() {
                bool suppress = false;

                switch(this.m_stopSuppression) {
                    case SuppressionType.None: {
                        suppress = false;
                        break;
                    }
                    case SuppressionType.ProhibitEveryNth: {
                        m_stopSuppressionCounter = (++m_stopSuppressionCounter) % (int)m_stopSuppressionValue;
                        suppress = m_stopSuppressionCounter == 0;
                        break;
                    }
                    case SuppressionType.PermitEveryNth: {
                        m_stopSuppressionCounter = (++m_stopSuppressionCounter) % (int)m_stopSuppressionValue;
                        suppress = m_stopSuppressionCounter != 0;
                        break;
                    }
                    case SuppressionType.Probability: {
                        suppress = UnityEngine.Random.value < m_stopSuppressionValue;
                        break;
                    }
                    default: {
                        throw new NotImplementedException(m_stopSuppression.ToString());
                    }
                }

                return suppress;
            }

            /// <summary>
            /// Computes the spawn pose from the bone and offsets, then spawns according to
            /// parentage. A returned controller is tracked for later pruning and Stop, while a null
            /// result is only logged in the editor.
            /// </summary>
            private void Play() {
                EffectController effectController = null;

                Vector3 worldPosition;
                Quaternion worldRotation;
                GetWorldPositionAndWorldRotationWithOffsets(m_sourceBone, m_sourceBonePositionOffset, Quaternion.Euler(m_sourceBoneRotationOffset), out worldPosition, out worldRotation);

                switch (m_parentage) {
                    case ParentageType.None: {
                        // Passes the shared dynamic-objects container as the parent transform
                        // instead of the bone.
                        effectController = m_effect.Play(GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform, worldPosition, worldRotation);
                        break;
                    }
                    case ParentageType.Bone: {
                        effectController = m_effect.Play(m_sourceBone, worldPosition, worldRotation);
                        break;
                    }
                    case ParentageType.Surface: {
                        // Surface lookup receives the pose's forward axis as the direction and its
                        // up axis as the up hint.
                        Vector3 dir = worldRotation * Vector3.forward;
                        Vector3 up = worldRotation * Vector3.up;
                        Vector3 pos = worldPosition;
                        effectController = m_owner.TrySurfaceEffect(pos, dir, up, m_surfaceEffects);
                        break;
                    }
                    default: {
                        throw new System.NotImplementedException(m_parentage.ToString());
                    }
                }

                if (null != effectController) {
                    this.m_effects.Add(effectController);
                }
                else {
                    Logging.LogWarningInEditor("AnimationEffectsController.Play - GameObject["+m_owner.gameObject.name+"]'s response["+m_name+"] failed to generate an EffectController GameObject!");
                }
            }

            /// <summary>
            /// Asks each live effect to fade away with 0.15, then forgets all of them. Effects
            /// already fading are no longer pruned or stopped by this response.
            /// </summary>
            private void Stop() {
                for(int ii = 0; ii < m_effects.Count; ++ii) {
                    if (m_effects[ii] != null) {
                        m_effects[ii].FadeAway(0.15f);
                    }
                }
                m_effects.Clear();
            }
            /// <summary>
            /// Runtime-only state, built in Awake and released in Destroy.
            /// </summary>
            [NonSerialized]
            private AnimationEffectsController m_owner;
            [NonSerialized]
            private int m_playStateHash;
            [NonSerialized]
            private List<int> m_playStateHashes;
            [NonSerialized]
            private int m_stopStateHash;
            [NonSerialized]
            private List<int> m_stopStateHashes;
            /// <summary>
            /// The counters keep running across matches for the response's lifetime, and nothing in
            /// Awake or Destroy resets them.
            /// </summary>
            [NonSerialized]
            private int m_playSuppressionCounter = 0;
            [NonSerialized]
            private int m_stopSuppressionCounter = 0;
            [NonSerialized]
            private List<EffectController> m_effects;
            [NonSerialized]
            private Action m_callback;

            /// <summary>
            /// Rebuilds the world pose from local transforms. The offset is rotated by the bone's
            /// local rotation and added to its local position, without applying the bone's own
            /// scale. Each ancestor's TRS matrix then lifts the point one level, while rotations
            /// are composed without scale. Example: offset (0,0,1) on an unrotated bone at local
            /// (0,1,0), under a root at (5,0,0) with scale 2, gives (5,2,2).
            /// </summary>
            public static void GetWorldPositionAndWorldRotationWithOffsets(Transform sourceBone, Vector3 positionOffset, Quaternion rotationOffset, out Vector3 worldPosition, out Quaternion worldRotation) {
                worldPosition = sourceBone.localRotation * positionOffset + sourceBone.localPosition;
                worldRotation = sourceBone.localRotation * rotationOffset;
                for (Transform parentTransform = sourceBone.parent; null != parentTransform; parentTransform = parentTransform.parent) {
                    worldPosition = Matrix4x4.TRS(parentTransform.localPosition, parentTransform.localRotation, parentTransform.localScale).MultiplyPoint3x4(worldPosition);
                    worldRotation = parentTransform.localRotation * worldRotation;
                }
            }
        }
        #endregion // Serializable Response

        [NonSerialized]
        private BasicAnimation m_animatorController;

        public AnimationEffectsController() : base() {}

        /// <summary>
        /// Initialises the responses in order with this as owner; one that fails validation throws,
        /// and later responses stay uninitialised.
        /// </summary>
        protected virtual void Awake() {
            for(int ii = 0; ii < this.m_responses.Count; ++ii) {
                this.m_responses[ii].Awake(this);
            }
        }

        /// <summary>
        /// Looks BasicAnimation up again on each enable; without one, transition-based rules never
        /// fire.
        /// </summary>
        protected virtual void OnEnable() {
            m_animatorController = this.gameObject.GetComponent<BasicAnimation>();
            if (null != m_animatorController) {
                m_animatorController.AnimStateChanged += this.OnAnimationTransition;
            }
        }

        /// <summary>
        /// Unsubscribing and dropping the reference keeps a disable and enable pair from
        /// subscribing twice.
        /// </summary>
        protected virtual void OnDisable() {
            if (null != m_animatorController) {
                m_animatorController.AnimStateChanged -= this.OnAnimationTransition;
                m_animatorController = null;
            }
        }

        protected virtual void Update() {
            for(int ii = 0; ii < this.m_responses.Count; ++ii) {
                this.m_responses[ii].OnUpdate();
            }
        }

        protected virtual void OnDestroy() {
            for(int ii = 0; ii < this.m_responses.Count; ++ii) {
                this.m_responses[ii].Destroy();
            }
        }

        /// <summary>
        /// Play is tried before stop for each response, so if both rules match, the effect just
        /// played is faded in the same call.
        /// </summary>
        protected virtual void OnAnimationEvent(AnimationEvent e) {
            for(int ii = 0; ii < this.m_responses.Count; ++ii) {
                this.m_responses[ii].TryPlay(e);
                this.m_responses[ii].TryStop(e);
            }
        }

        /// <summary>
        /// Only Enter and EnterTransition changes are converted, and Exit reports are ignored.
        /// Leave rules still match, because the source of such a transition is the state being
        /// left.
        /// </summary>
        protected virtual void OnAnimationTransition(BasicAnimation animatedObj, AnimStateArgs args) {
            if (AnimStateChangeType.EnterTransition == args.m_changeType || AnimStateChangeType.Enter == args.m_changeType) {
                AnimationTransition transition = AnimationTransition.FromAnimStateArgs(args);
                for(int ii = 0; ii < this.m_responses.Count; ++ii) {
                    this.m_responses[ii].TryPlay(transition);
                    this.m_responses[ii].TryStop(transition);
                }
            }
        }
    }
}
