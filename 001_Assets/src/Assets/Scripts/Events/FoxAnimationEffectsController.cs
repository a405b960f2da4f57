/*
 * Handles three animation-event callbacks by perturbing water ripple surfaces. Awake runs the base
 * class's Awake first, then caches the WaterRippleSurfacePerturber that RequireComponent
 * guarantees. Each callback passes its own serialized strength to
 * PerturbContainingWaterRippleSurfaces.
 */
using UnityEngine;

namespace MIVIRO
{
	[RequireComponent(typeof(WaterRippleSurfacePerturber))]
	public class FoxAnimationEffectsController : AnimationEffectsController
	{
		private WaterRippleSurfacePerturber m_observedPerturber;

		/// <summary>
		/// Tread ripples default to a quarter of the dive and surface strengths: 0.0625 against
		/// 0.25.
		/// </summary>
		[Range(0f, 1f), SerializeField]
		private float m_swimTreadPerturbanceStrength = 0.0625f;
		[Range(0f, 1f), SerializeField]
		private float m_swimDivePerturbanceStrength = 0.25f;
		[Range(0f, 1f), SerializeField]
		private float m_swimSurfacePerturbanceStrength = 0.25f;

		protected override void Awake()
		{
			base.Awake();
			m_observedPerturber = gameObject.GetComponent<WaterRippleSurfacePerturber>();
		}

		#region Animation Event Handling

		[AnimationEffectsCallback]
		private void OnSwimTread()
		{
			m_observedPerturber.PerturbContainingWaterRippleSurfaces(m_swimTreadPerturbanceStrength);
		}

		[AnimationEffectsCallback]
		private void OnSwimDive()
		{
			m_observedPerturber.PerturbContainingWaterRippleSurfaces(m_swimDivePerturbanceStrength);
		}

		[AnimationEffectsCallback]
		private void OnSwimSurface()
		{
			m_observedPerturber.PerturbContainingWaterRippleSurfaces(m_swimSurfacePerturbanceStrength);
		}

		#endregion
	}
}
