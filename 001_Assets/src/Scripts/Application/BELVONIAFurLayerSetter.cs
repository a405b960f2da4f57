/*
 * Component whose Start callback is empty, so it does nothing at runtime.
 */
using UnityEngine;

public class BELVONIAFurLayerSetter : MonoBehaviour
{
	void Start () 
    {
	}
}
