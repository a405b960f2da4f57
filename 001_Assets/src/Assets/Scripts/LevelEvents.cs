/// <summary>
/// Carries the damage definition that caused a death with a death game event.
/// </summary>
public class DeathArgs : GameEventArgs
{
    public DamageDef m_dmgDef;

    public DeathArgs(DamageDef dmg)
    {
        m_dmgDef = dmg;
    }
}
