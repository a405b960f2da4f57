/*
 * SystemServices with no additions, used by SystemServicesFactory as its fallback for other
 * platforms.
 */
using UnityEngine;

public class StubServices : SystemServices
{
    public StubServices() :
        base()
    { 
    // Empty
    }
}
