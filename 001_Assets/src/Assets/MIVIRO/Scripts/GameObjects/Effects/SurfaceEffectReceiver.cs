using System;                   // ArgumentNullException
using System.Collections.Generic;	// Lists
using UnityEngine;              // Unity

/* Surface Effects
 * The Surface Effect Receiver stores the SurfaceType that was hit by
 * a Surface Effect Sender.  A Surface Effect is stored as a Virtual Texture.
 * The Virtual Texture uses the unit square.  When the Surface Effect
 * Sender strikes a Surface Effect Receiver via a collision, a raycast
 * checks the Virtual Texture at specific UV coordinates.  The UV coordinates
 * are translated to a SurfaceType and handed off to the Surface Effect
 * Table to look up the particular Surface Effect.
 */

namespace MIVIRO
{
    /// <summary>
    /// The Surface Effect Receiver stores the SurfaceType that was hit by
    /// a Surface Effect Sender.  A Surface Effect is stored as a Virtual Texture.
    /// The Virtual Texture uses the unit square.  When the Surface Effect
    /// Sender strikes a Surface Effect Receiver via a collision, a raycast
    /// checks the Virtual Texture at specific UV coordinates.  The UV coordinates
    /// are translated to a SurfaceType and handed off to the Surface Effect
    /// Table to look up the particular Surface Effect.
    /// </summary>
    public class SurfaceEffectReceiver : MonoBehaviour
    {
		/// <summary>
		/// The virtual texture is a 4 by 4 grid over the UV unit square, so each cell is 0.25 wide
		/// and 0.25 high.
		/// </summary>
		private const uint s_cellCount = 16;
		private const uint s_cellCountHorz = 4;
		private const uint s_cellCountVert = 4;
		private static readonly Vector2 s_cellSize = new Vector2(1.0f / (float)s_cellCountHorz, 1.0f / (float)s_cellCountVert);
				
		/// <summary>
		/// The Surface Type of the GameObject that was probed during raycasting
		/// </summary>
		[SerializeField]
		private SurfaceEffectTable.SurfaceType m_surface;
		[SerializeField]
		private bool m_overrideSurfaceSample = true;
		
		/// <summary>
		/// Determines the surface type of this SurfaceEffectReceiver based on a
		/// UV sample coordinates from a Layercast with a SurfaceEffectSender.
		/// </summary>
		/// <param name="uv">UV coordinates of the Raycast</param>
		/// <returns>Surface Type of the given Surface Effect Receiver</returns>
		public SurfaceEffectTable.SurfaceType GetSurfaceType(Vector2 uv)
		{
			SurfaceEffectTable.SurfaceType result = SurfaceEffectTable.SurfaceType.None;
			
			// When the override is on, the UV argument is ignored and the serialized surface is
			// returned.
			if(m_overrideSurfaceSample)
			{
				result = m_surface;
			}
			else
			{
				result = SampleVirtualTexture(uv);
			}
			return result;
		}
        
		/// <summary>
		/// Only warns. The component still works with the serialized surface.
		/// </summary>
		private void Awake()
		{
			Collider myCollider = gameObject.GetComponent<Collider>();
			if(myCollider == null)
			{
				Logging.LogWarning("SurfaceEffectReceiver [" + gameObject.name + "] does not have a Collider attached!");
			}
			else if(!(myCollider is MeshCollider) && !m_overrideSurfaceSample)
			{
				// RaycastHit.textureCoord is only filled in for MeshCollider hits, so sampling
				// needs a mesh collider.
				Logging.LogWarning("SurfaceEffectReceiver [" + gameObject.name + "] has a primitive Collider attached but m_overrideSurfaceSample is disabled! The SurfaceType will always be SurfaceType.None!");
			}
		}
		
		/// <summary>
		/// Calculates the Surface Type of the GameObject that this 
		/// Surface Effect Receiver is attached to based on a UV sample
		/// of the surface that gets struck.
		/// </summary>
		/// <param name="uv">UV sample coordinate</param>
		/// <returns>Surface Type of the Collider</returns>
		public static SurfaceEffectTable.SurfaceType SampleVirtualTexture(Vector2 uv)
		{
			SurfaceEffectTable.SurfaceType result = SurfaceEffectTable.SurfaceType.None;
			
			// Clamped below 1 so that a UV of exactly 1.0 falls in the last cell instead of a
			// fifth column or row. For example, uv (0.6, 0.3) gives column 2 and row 1, so the
			// index is 1 * 4 + 2 = 6.
			uv.x = Mathf.Clamp(uv.x, 0.0f, 0.999f);
			uv.y = Mathf.Clamp(uv.y, 0.0f, 0.999f);
			int xOffset = (int)(uv.x / s_cellSize.x);
		    int yOffset = (int)(uv.y / s_cellSize.y);
			
			int index = (yOffset * (int)s_cellCountHorz) + xOffset;
			// The index is cast directly, so SurfaceType values 0..15 must match the cells row by
			// row, starting at v = 0.
			result = (SurfaceEffectTable.SurfaceType)index;
			
			return result;
		}
    } // end class SurfaceEffectReceiver
} // end namespace MIVIRO
