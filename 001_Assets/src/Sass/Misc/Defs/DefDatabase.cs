using UnityEngine;

// ------------------------------------------------------------
// DefDatabase
// Owns the definition list of one kind; Game keeps the databases
// and hands them out with Game.AcquireDatabase<T>()
// ------------------------------------------------------------
public class DefDatabase
{
    protected DefList m_defList;

    public DefDatabase() { }

    public DefList Defs
    {
        get { return m_defList; }
    }
}
