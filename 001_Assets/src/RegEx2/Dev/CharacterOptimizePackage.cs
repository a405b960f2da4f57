/*
 * A struct bundling one character's transform, animator, controllers, AI, effects, audio and
 * renderer references; copies share the referenced objects, and a default instance holds only
 * nulls.
 */
using UnityEngine;

public struct CharacterOptimizePackage {
    public Transform obj;
    public Animator animator;
    public ActorController actorCtrl;
    public BasicAnimation animCtrl;
    public PathController pathCtrl;
    public BaseAI ai;
    public MIVIRO.AnimationEffectsController effects;
    public AudioController audio;
    public Renderer[] renderers;
    public SkyPeopleAI skyAI;
    public OptimizeComponentExemption exemption;
}
