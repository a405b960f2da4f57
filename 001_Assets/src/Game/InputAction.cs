using System.Collections.Generic;

public class InputAction
{
    // The actions a device reports in its InputCmd. The values are bit indices of the command.
    public enum Action
    {
        None,
        Horizontal,
        Vertical,
        Horizontal2,
        Vertical2,
        Jump,
        Special,
        Interact,
        Toggle,
        Insight,
        Pause,
        Up,
        Down,
        Left,
        Right,
        AIControl,
        NextSpawn,
        PrevSpawn,
        Debug,
        Debug2,
        Debug3,
        Count,
    }

    private static Dictionary<string, Action> s_actionNames;

    /// <summary>
    /// Converts an action name, as written in the input config scripts, to the action (case insensitive).
    /// Returns Action.None for an unknown name.
    /// </summary>
    public static Action ConvertStringToAction(string name)
    {
        if (s_actionNames == null)
        {
            s_actionNames = new Dictionary<string, Action>();
            for (Action action = Action.None; action < Action.Count; ++action)
            {
                s_actionNames[action.ToString().ToLower()] = action;
            }
        }

        if (string.IsNullOrEmpty(name))
        {
            return Action.None;
        }

        Action result;
        if (s_actionNames.TryGetValue(name.Trim().ToLower(), out result))
        {
            return result;
        }

        return Action.None;
    }
}
