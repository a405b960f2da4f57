/*
 * Maps each surface type to an Effect asset assigned in the inspector, so code that knows a
 * surface type can fetch its effect from one table asset. GetEffect is a plain switch from enum
 * value to field. A field left unassigned comes back as null with no warning.
 */
using UnityEngine;

namespace MIVIRO
{
    public class SurfaceEffectTable : ScriptableObject
    {
        /// <summary>
        /// Values are explicit because Unity stores enum fields as their integers. Renumbering a
        /// member would change which surface already serialized data refers to.
        /// </summary>
        public enum SurfaceType : int
        {
            None        = 0,
            Dirt        = 1,
            Wood        = 2,
            Water       = 3,
            Snow        = 4,
            Ice         = 5,
            Spirit      = 6,
            Flesh       = 7,
            Fur         = 8,
            DeepSnow    = 9,
            Branch      = 10,
            Snow01      = 11,
            Snow02      = 12
        }
        
        /// <summary>
        /// One field per enum member; a new surface needs a member, a field and a switch case
        /// together, or GetEffect falls to its default branch.
        /// </summary>
        [SerializeField] private Effect mSurfaceEffectNone      = null;
        [SerializeField] private Effect mSurfaceEffectDirt      = null;
        [SerializeField] private Effect mSurfaceEffectWood      = null;
        [SerializeField] private Effect mSurfaceEffectWater     = null;
        [SerializeField] private Effect mSurfaceEffectSnow      = null;
        [SerializeField] private Effect mSurfaceEffectIce       = null;
        [SerializeField] private Effect mSurfaceEffectSpirit    = null;
        [SerializeField] private Effect mSurfaceEffectFlesh     = null;
        [SerializeField] private Effect mSurfaceEffectFur       = null;
        [SerializeField] private Effect mSurfaceEffectDeepSnow  = null;
        [SerializeField] private Effect mSurfaceEffectBranch    = null;
        [SerializeField] private Effect mSurfaceEffectSnow01    = null;
        [SerializeField] private Effect mSurfaceEffectSnow02    = null;

        public Effect GetEffect(SurfaceType surface)
        {
            switch (surface)
            {
            case SurfaceType.None:
                return mSurfaceEffectNone;

            case SurfaceType.Dirt:
                return mSurfaceEffectDirt;

            case SurfaceType.Wood:
                    return mSurfaceEffectWood;

            case SurfaceType.Water:
                return mSurfaceEffectWater;

            case SurfaceType.Snow:
                return mSurfaceEffectSnow;

            case SurfaceType.Ice:
                return mSurfaceEffectIce;

            case SurfaceType.Spirit:
                return mSurfaceEffectSpirit;

            case SurfaceType.Flesh:
                return mSurfaceEffectFlesh;

            case SurfaceType.Fur:
                return mSurfaceEffectFur;

            case SurfaceType.DeepSnow:
                return mSurfaceEffectDeepSnow;

            case SurfaceType.Branch:
                return mSurfaceEffectBranch;

            case SurfaceType.Snow01:
                return mSurfaceEffectSnow01;
                
            case SurfaceType.Snow02:
                return mSurfaceEffectSnow02;

            // Reached only by a value outside the named members, such as (SurfaceType)13 cast from
            // an integer. It logs a warning and returns null.
            default:
                Logging.LogWarning("SurfaceEffectTable.GetEffect - SurfaceEffectTable [" + this.name + "] does not have an Effect defined for SurfaceType [" + surface.ToString() + "]!");
                return null;
            }
        }
    }
}
