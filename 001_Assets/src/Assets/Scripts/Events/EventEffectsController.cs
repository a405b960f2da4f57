/*
 * Gives effect controllers a way to play a surface-specific effect where a short ray meets a
 * collider. TrySurfaceEffect casts against the surface-effect layers and asks the hit object's
 * SurfaceEffectReceiver for the surface type at the hit texture coordinate. It looks that type up
 * in the given table and plays the result parented to the hit collider's transform. Each failure
 * logs an editor warning and returns null.
 */
using UnityEngine;

namespace MIVIRO
{
	public abstract class EventEffectsController : MonoBehaviour { 

		protected EffectController TrySurfaceEffect(
			Vector3 position,
			Vector3 forward,
			Vector3 up,
			SurfaceEffectTable table)
		{
			// Find the SurfaceType that the raycast struck.
			EffectController effectController = null;
			RaycastHit hitInfo;
			// The ray reaches only 1 unit from position, so callers must start it close to the
			// surface.
			if (!Physics.Raycast(position, forward, out hitInfo, maxDistance: 1f, layerMask: PhysicsUtils.SurfaceEffectMask))
			{
				Logging.LogWarningInEditor("EventEffectsController.TrySurfaceEffect - raycast from GameObject["
					+ gameObject.name + "] failed to strike any Collider GameObject!");
				return effectController;
			}
				
			SurfaceEffectReceiver effectReceiver = hitInfo.collider.gameObject.GetComponent<SurfaceEffectReceiver>();
			if (effectReceiver == null)
			{
				Logging.LogWarningInEditor("EventEffectsController.TrySurfaceEffect - raycast from GameObject["
					+ gameObject.name + "] struck GameObject[" + hitInfo.collider.gameObject.name 
					+ "], but the latter does not have a SurfaceEffectReceiver Component attached!");
				return effectController;
			}
				
			var surfaceType = effectReceiver.GetSurfaceType(hitInfo.textureCoord);

			// Fetch & play the Effect corresponding to the given SurfaceType.
			var effect = table.GetEffect(surfaceType);
			if (effect == null)
			{
				Logging.LogWarningInEditor("EventEffectsController.TrySurfaceEffect - no Effect is defined for collisions between GameObject["
					+ gameObject.name + "] with SurfaceType[" + surfaceType.ToString() + "]!");
				return effectController;
			}
				
			// Orient the Effect's +Y axis along the contact normal and its +Z axis tangent to the surface.
			var effectNormal = hitInfo.normal;
			// up must not be parallel to the hit normal, since a parallel pair gives a zero cross
			// product.
			var effectForward = Vector3.Normalize(Vector3.Cross(effectNormal, up));
			var effectUp = Vector3.Normalize(Vector3.Cross(effectForward, effectNormal));
			effectController = effect.Play(
				hitInfo.collider.gameObject.transform,
				hitInfo.point,
				Quaternion.LookRotation(effectUp, effectNormal)
			);
			return effectController;
		}
	}
}
