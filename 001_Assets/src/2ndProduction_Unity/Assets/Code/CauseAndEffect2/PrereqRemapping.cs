// old id -> new id of an object duplicated with its subsystem, to rewire the copies' prerequisites
public class PrereqRemapping
{
    public int m_oldID;
    public int m_newID;

    public PrereqRemapping()
    {
    }

    public PrereqRemapping(int oldID, int newID)
    {
        m_oldID = oldID;
        m_newID = newID;
    }
}
