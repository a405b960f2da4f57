/*
 * Declares the contracts components implement: an agent lifecycle with start, late start, update,
 * shutdown, debug GUI and settings save and load through a GamestateSerializer, input queries that
 * drive animation, job production and timing, keyframe blending, serialization, position
 * reporting, rumble, surface currents, system notifications and wind regions. The interfaces hold
 * no state of their own.
 */
using UnityEngine;

public interface IAgent {
    void OnStart();
    void OnLateStart();
    void OnShutdown();
    void OnUpdate();
    void OnDrawDebugGUI();
    void OnSaveSettings(GamestateSerializer ser);
    void OnLoadSettings(GamestateSerializer ser);
}

public interface IAnimationInput {
    float GetDesiredSpeed();
    float GetDesiredStance();
    bool IsJumpRequested();
    bool IsJumpHeld();
    bool IsJumpStopRequested();
    bool IsInteractRequested();
    bool IsInteractHeld();
    bool IsInteractGranted(InteractUsage usage);
    /// <summary>
    /// reset defaults to true only when the call goes through this interface type, because C# takes
    /// optional-parameter defaults from the static type at the call site.
    /// </summary>
    bool IsInteractStopRequested(bool reset = true);
    bool IsSpecialRequested();
    bool IsSpecialStopRequested();
    bool IsSpecialHeld();
    bool IsToggleRequested();
    bool IsAI();
    bool IsInputIgnored();
    bool UseDirectionToStartTraversal();
    float GetSecondaryStickHorz();
    float GetSecondaryStickVert();
}

public interface IDebugInfoPublisher {
    void ReportDebugInfo(DebugInfo dbg);
}

public interface IEnvironmentTimeSupport {
    void Reset();
}

public interface IJobLogger {
    void LogTime(long nanoseconds);
}

public interface IJobProducer {
    JobBase GetNextJob();
    int GetJobCount();
}

public interface IMonoBehaviourProxy {
    void OnGUIProxy();
}

public interface IMultistepKeyframeGameObject<T> {
    void SetNextObject(T obj);
    void SetPrevObject(T obj);
    void Blend(float amount);
}

public interface IPositionReporter {
    Vector3 ReportPosition();
}

public interface IRegisteredComponent {
    System.Type GetRegisteredComponentBaseClassType();
}

public interface IRumble {
    void OnRumble(float left, float right);
}

public interface ISerializable<T> {
    T GetSerializer();
}

/// <summary>
/// Load takes a T and returns a T, while Fill returns nothing; Key builds a string from a save slot
/// number and a uuid.
/// </summary>
public interface ISerializer<T> {
    void Fill(T t);
    T Load(T t);
    string Key(int saveSlot, string uuid);
}

/// <summary>
/// Internal, so only code in the same assembly can implement or test for it.
/// </summary>
internal interface ISingletonMonoBehaviour {
    bool isSingletonObject { get; }
}

public interface ISurfaceCurrentResponder {
    void OnCurrentEntered(SurfaceCurrentTrigger trigger);
    void OnCurrentExited(SurfaceCurrentTrigger trigger);
}

public interface ISystemNotifyReceiver {
    void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args);
}

public interface IWindEffectRegion {
    bool WindIsForwardDirection();
    Vector3 GetCurrentWindVelocity(float x);
    float GetMaxSpeed();
}
