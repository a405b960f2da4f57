/*
 * DamageDefDB backs its def database with a DamageDefList bound to the damage defs file.
 */
using UnityEngine;

// ------------------------------------------------------------
// DamageDefDB
// ------------------------------------------------------------
public class DamageDefDB : DefDatabase
{
    public DamageDefDB() : base()
    {
        m_defList = new DamageDefList(FilePaths.DamageDefsFilename);
    }
}
