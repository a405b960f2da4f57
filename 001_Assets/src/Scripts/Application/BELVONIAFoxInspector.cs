/*
 * Logs the state of the movement-related components on its GameObject every frame. Start caches
 * the Animator, path, velocity, actor, animation and companion AI components once. Update joins
 * their enabled flags and speed, velocity and state values into one multi-line log entry.
 */
using UnityEngine;

public class BELVONIAFoxInspector : MonoBehaviour 
{
    Animator _foxAnimatior;
    PathController _pathController;
    CharacterVelocity _characterVelocity;
    ActorController _rootMotion;
    FoxAnimController _foxAnimController;
    CompanionAI _companionAI;

	// Use this for initialization
	void Start () 
    {
        // GetComponent returns null for any missing component, and Update dereferences every
        // cached field, so all six components must be on this GameObject.
        _foxAnimatior = GetComponent<Animator>();
        _pathController = GetComponent<PathController>();
        _characterVelocity = GetComponent<CharacterVelocity>();
        _rootMotion = GetComponent<ActorController>();
        _foxAnimController = GetComponent<FoxAnimController>();
        _companionAI = GetComponent<CompanionAI>();
	}
	
	// Update is called once per frame
	void Update () 
    {
		// Writes one log entry per frame, with one line per component separated by "\n".
		Debug.Log("name = " + name + " anim enabled = " + _foxAnimatior.enabled + " anim speed = " + _foxAnimatior.speed + "\n" +
            " Path contro enabled = " + _pathController.enabled + " Orienting = " + _pathController.Orienting + " PathPercentage = " + _pathController.PathPercentage + " path speed = " + _pathController.speed + "\n" +
            " char vel enabled = " + _characterVelocity.enabled + " char vel = " + _characterVelocity.GetVelocity() + "\n" +
            " _rootMotion.enabled = " + _rootMotion.enabled + " AllowRootRotation = " + _rootMotion.AllowRootRotation + " velocity = " + _rootMotion.velocity + "\n" +
            " _foxAnimController.enabled = " + _foxAnimController.enabled + " CurrentAbsSpeed" + _foxAnimController.CurrentAbsSpeed + " CurrentSpeed = " + _foxAnimController.CurrentSpeed + " Velocity = " + _foxAnimController.Velocity + "\n" +
            " _companionAI.enabled = " + _companionAI.enabled + "_companionAI.AIEnabled = " + _companionAI.AIEnabled + " IsInAutomatonState = " + _companionAI.IsInAutomatonState() + " IsInFollowState = " + _companionAI.IsInFollowState()
            );
	}
}
