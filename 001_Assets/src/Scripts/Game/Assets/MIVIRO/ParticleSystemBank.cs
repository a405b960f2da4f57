/*
 * Bank of ParticleSystem assets; all selection behaviour comes from AssetBank.
 */
using UnityEngine;

namespace MIVIRO
{
    public class ParticleSystemBank : AssetBank<ParticleSystem> {}
}
