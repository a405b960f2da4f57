/*
 * Bank of GameObject assets; all selection behaviour comes from AssetBank.
 */
using UnityEngine;

namespace MIVIRO
{
    public class DecalBank : AssetBank<GameObject> {}
}
