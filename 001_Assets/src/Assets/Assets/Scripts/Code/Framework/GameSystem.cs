/// <summary>
/// Base class with empty virtual lifecycle, debug-GUI and settings hooks, so subclasses override
/// only what they need.
/// </summary>
public class GameSystem : IAgent
{
    public virtual void OnStart(){}
    public virtual void OnLateStart() { }
    public virtual void OnShutdown(){}
    public virtual void OnUpdate() { }
    public virtual void OnDrawDebugGUI() { }
    public virtual void OnSaveSettings(GamestateSerializer ser) { }
    public virtual void OnLoadSettings(GamestateSerializer ser) { }
}
