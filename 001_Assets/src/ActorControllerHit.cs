/*
 * Copies a physics RaycastHit into a plain object tied to the controller that cast it; IsValid is
 * true only when the hit had a transform.
 */
using UnityEngine;

public class ActorControllerHit
{
	public ActorController	controller;
	public Collider			collider;
	public GameObject		gameObject;
	public Transform		transform;
	public Rigidbody		rigidbody;
	public Vector3			point;
	public Vector3			normal;

	public ActorControllerHitSide	side;

	public	ActorControllerHit( ActorController ctrl, RaycastHit hit )
	{
		controller = ctrl;
		collider = hit.collider;
		transform = hit.transform;
		rigidbody = hit.rigidbody;
		point = hit.point;
		normal = hit.normal;
		
		
		// gameObject stays null when the hit has no transform, the same case in which IsValid is
		// false.
		if( transform )
		{
			gameObject = hit.transform.gameObject;
		}
	}

	public bool IsValid { get { return transform != null; } }
}
