/*
 * Puts the girl and companion players back under normal gameplay control when a cinematic is cut
 * short, then marks the owning action complete in the same call. DoWork looks up each player and
 * passes it to ConfigureObject. ConfigureObject turns path following and orienting back on, clears
 * the actor controller bypass, restores gravity, returns partner AI to its follow state and forces
 * an idle animation. When a teleport point is set, it also moves the player there and clears
 * leftover motion. A missing player only logs a warning, so the other player is still restored.
 */
using UnityEngine;

public class CES2ActionTaskCancelCinematic : CESActionTask
{
	/// <summary>
	/// Optional target point; when null, both players keep their current positions.
	/// </summary>
	public Transform m_playerTeleport;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.CancelCinematic;  
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_director_stop.png";
	}
	
	/// <summary>
	/// Joins the category name and the task type name with "/", giving the path this task is listed
	/// under.
	/// </summary>
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.CancelCinematic);
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCancelCinematic.DoWork");
		
		GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
		if (player) {
			ConfigureObject(player);
		}
		else {
			Debug.LogWarning("WARNING!, could not find girl player");
		}
		
		GameObject companion = PlayerManager.GetPlayer(ActorType.Companion);
		if(companion) {
			ConfigureObject(companion);
		}
		else {
			Debug.LogWarning("WARNING!, could not find companion player");
		}
		
		// Set only after both players are handled, so the action finishes within a single DoWork
		// call.
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
	
	void ConfigureObject(GameObject obj)
	{
		PathController pc = obj.GetComponent<PathController>();
		if(pc != null) {
			pc.Following = true;
			pc.Orienting = true;
		}
		
		ActorController ac = obj.GetComponent<ActorController>();
		if(ac != null) {
			ac.Bypass = false;
			ac.UseGravity = true;
		}
		
		// Fetched before the partner AI block because that block and the later animation and
		// trajectory resets all use it. Each component is null-checked on its own, so an object
		// that lacks one still gets the remaining steps.
		CharacterAnimBase cab = obj.GetComponent<CharacterAnimBase>();
		PartnerAI partnerAI = obj.GetComponent<PartnerAI>();
		if (partnerAI != null) {
			partnerAI.GotoFollowState();
			partnerAI.ResetDestinations();
			partnerAI.ResetIntent();
			
			// For attack participants
			if(cab != null && partnerAI.WasAutomatonPreviouslyAIControlled) {
				cab.EnableAIInputProxy(false);
				cab.OnSwitchFromAI();
			}
		}
		
		if(cab != null) {
			cab.SetAnimFlag("ForceIdle", true);
		}
		
		if ( m_playerTeleport != null ) {
			Vector3 newPosition = m_playerTeleport.position;
			// just make sure we are above the ground
			newPosition.y += 0.1f;
			// With a teleport marker at y = 2.0, for example, the player is placed at y = 2.1.
			obj.transform.position = newPosition;

			// clear any velocity from whatever spline motion they were doing
			VelocityAggregate velocityAggregate = obj.GetComponent<VelocityAggregate>();
			if ( velocityAggregate != null ) {
				velocityAggregate.ClearVelocity();
			}
			
			// reset to avoid dynamic behavior breaking flow of the game
			if ( cab != null ) {
				cab.TrajectoryVelocityX = cab.TrajectoryVelocityY = 0f;
				cab.ResetFallDetection();
				cab.ResetInitialJumpPosition();
				cab.ResetJumpApex();
			}
		}
	}
}
