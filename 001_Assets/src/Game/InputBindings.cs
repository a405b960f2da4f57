/*
 * Keeps three independent sets of input bindings and routes every query or edit to one of them.
 * Each set maps key codes to actions with a value, and numbered axes to actions with a scale and
 * deadzone. Calls that don't name a set use the one chosen through BindSet, whose integer value
 * indexes the array, so it must be 0 to 2. Text-based creation resolves names through InputAction
 * and KeyCodeUtils, and it logs a warning instead of binding when a name is unknown. Bindings can
 * be written out as command text, and key bindings can be snapshotted into lists, compared against
 * them and restored from them.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputBindings
{
    /// <summary>
    /// Immutable pairing of an action with a key code and the value reported when that key triggers
    /// it, which is 1 by default.
    /// </summary>
    public class InputBinding
    {
        protected InputAction.Action m_action;
        protected KeyCode m_code;
        protected float m_value = 1f;

        public InputBinding(InputAction.Action action, KeyCode code, float _value = 1f)
        {
            m_action = action;
            m_code = code;
            m_value = _value;
        }

        public InputAction.Action Action
        { get { return m_action; } }

        public KeyCode Code
        { get { return m_code; } }

        public float Value
        { get { return m_value; } }

        /// <summary>
        /// Compares field by field, with exact float equality on Value, and is used by
        /// CompareBindings. It does not override object.Equals, so == and collection lookups still
        /// compare references.
        /// </summary>
        public bool Equals(InputBinding other)
        {
            return (Action == other.Action && Code == other.Code && Value == other.Value);
        }
    }
    
    /// <summary>
    /// Maps an axis number to an action. Unlike InputBinding, its scale and deadzone stay mutable
    /// after creation, so ScaleAxis and Deadzone can adjust an existing entry.
    /// </summary>
    public class InputAxisBinding
    {
        protected int m_index;
        protected InputAction.Action m_action;
        protected float m_scale;
        protected float m_deadzone;

        public InputAxisBinding(int axisIndex, InputAction.Action action)
        {
            m_index = axisIndex;
            m_action = action;
            // New axis bindings start unscaled with a 0.05 deadzone. Re-adding an axis through
            // AddAxisBinding replaces the entry, which resets both settings.
            m_scale = 1f;
            m_deadzone = 0.05f;
        }

        public void SetScale(float scale)
        {
            m_scale = scale;
        }

        public void SetDeadzone(float deadzone)
        {
            m_deadzone = deadzone;
        }

        public int Index
        {
            get { return m_index; }
        }
        public InputAction.Action Action
        {
            get { return m_action; }
        }

        public float Scale
        {
            get { return m_scale; }
        }

        public float Deadzone
        {
            get { return m_deadzone; }
        }
    }

    /// <summary>
    /// One set of key and axis bindings, kept in insertion order. That order matters because
    /// lookups return the first match and CompareBindings compares position by position.
    /// </summary>
    public class InputBindset
    {
        private List<InputBinding> m_bindings = new List<InputBinding>();
        private List<InputAxisBinding> m_axisBindings = new List<InputAxisBinding>();

        public InputBindset()
        {
        }

        public void AddBinding(InputAction.Action action, KeyCode code, float _value = 1f)
        {
            // Any existing binding for this key is removed first, so a key added only through this
            // method has at most one binding. Rebinding a key therefore replaces its action and
            // value: binding a key to one action and then to another leaves only the second.
            DeleteBinding(code);
            m_bindings.Add(new InputBinding(action, code, _value));
        }

        public void DeleteBinding(KeyCode code)
        {
            // Scans from the end and stops after the first removal. If RestoreBindings brought in
            // duplicates, only the most recently added match is deleted.
            for (int i = m_bindings.Count - 1; i >= 0; --i)
            {
                if (m_bindings[i].Code == code)
                {
                    m_bindings.RemoveAt(i);
                    return;
                }
            }
        }

        public void AddAxisBinding(int axisIndex, InputAction.Action action)
        {
            // Same replace-on-add rule as AddBinding, keyed by axis index.
            DeleteAxisBinding(axisIndex);
            m_axisBindings.Add(new InputAxisBinding(axisIndex, action));
        }
        public void DeleteAxisBinding(int axisIndex)
        {
            for (int i = m_axisBindings.Count - 1; i >= 0; --i)
            {
                if (m_axisBindings[i].Index == axisIndex)
                {
                    m_axisBindings.RemoveAt(i);
                    return;
                }
            }
        }

        public void UnbindAll()
        {
            m_bindings.Clear();
            m_axisBindings.Clear();
        }
        /// <summary>
        /// Clears key bindings only; axis bindings survive.
        /// </summary>
        public void UnbindBindings()
        {
            m_bindings.Clear();
        }

        /// <summary>
        /// Appends copies to the caller's list without clearing it first, so the caller must pass
        /// an empty list to get a clean snapshot.
        /// </summary>
        public void CopyBindings(ref List<InputBinding> bindings)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                InputBinding ib = m_bindings[i];
                bindings.Add(new InputBinding(ib.Action, ib.Code, ib.Value));
            }
        }

        public void RestoreBindings(ref List<InputBinding> bindings)
        {
            // Clears this set's key bindings before copying, so the result matches the given list
            // exactly, duplicates included. Axis bindings are left untouched.
            UnbindBindings();
            for (int i = 0; i < bindings.Count; ++i)
            {
                InputBinding ib = bindings[i];
                m_bindings.Add(new InputBinding(ib.Action, ib.Code, ib.Value));
            }
        }

        /// <summary>
        /// True only when both lists hold equal bindings in the same order. The same bindings in a
        /// different order compare as unequal.
        /// </summary>
        public bool CompareBindings(ref List<InputBinding> bindings)
        {
            if (m_bindings.Count != bindings.Count)
            {
                return false;
            }
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (i >= bindings.Count)
                {
                    break;
                }
                if (!m_bindings[i].Equals(bindings[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public InputBinding FindBinding(KeyCode code)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Code == code)
                {
                    return m_bindings[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list, empty when nothing matches, that holds the set's own binding objects
        /// rather than copies.
        /// </summary>
        public List<InputBinding> FindAllBindings(KeyCode code)
        {
            List<InputBinding> bindings = new List<InputBinding>();
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Code == code)
                {
                    bindings.Add(m_bindings[i]);
                }
            }
            return bindings;
        }

        public List<InputBinding> FindAllBindings(InputAction.Action action, float val)
        {
            List<InputBinding> bindings = new List<InputBinding>();
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Action == action && m_bindings[i].Value == val)
                {
                    bindings.Add(m_bindings[i]);
                }
            }
            return bindings;
        }

        /// <summary>
        /// Returns the first match in insertion order, or Action.None when the key is unbound.
        /// </summary>
        public InputAction.Action FindAction(KeyCode code)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Code == code)
                {
                    return m_bindings[i].Action;
                }
            }
            return InputAction.Action.None;
        }

        /// <summary>
        /// Returns the first binding for the action whose key code has an integer value below 323.
        /// Matches at or above that value are skipped and the search continues. KeyCode.None comes
        /// back if no binding qualifies.
        /// </summary>
        public KeyCode FindKeyCode(InputAction.Action action)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Action == action)
                {
                    if ((int)m_bindings[i].Code < 323)
                    {
                        return m_bindings[i].Code;
                    }
                }
            }
            return KeyCode.None;
        }

        /// <summary>
        /// Same as the overload above, but Value must also match exactly. This tells apart two keys
        /// bound to one action with values 1 and -1.
        /// </summary>
        public KeyCode FindKeyCode(InputAction.Action action, float val)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Action == action && m_bindings[i].Value == val)
                {
                    if ((int)m_bindings[i].Code < 323)
                    {
                        return m_bindings[i].Code;
                    }
                }
            }
            return KeyCode.None;
        }

        /// <summary>
        /// Returns 0 when the key is unbound, which can't be told apart from a binding whose value
        /// is 0.
        /// </summary>
        public float FindBindingValue(KeyCode code)
        {
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                if (m_bindings[i].Code == code)
                {
                    return m_bindings[i].Value;
                }
            }
            return 0f;
        }

        public InputAxisBinding FindAxisBinding(int axisIndex)
        {
            for (int i = 0; i < m_axisBindings.Count; ++i)
            {
                if (m_axisBindings[i].Index == axisIndex)
                {
                    return m_axisBindings[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the action name first, then the key name, and binds only if both resolve.
        /// Either failure logs a warning and leaves the set unchanged. On success, AddBinding
        /// replaces any earlier binding for the key.
        /// </summary>
        public void CreateBinding(string _event, string _action, float _value)
        {
            InputAction.Action action = InputAction.ConvertStringToAction(_action);
            if (action == InputAction.Action.None)
            {
                Logging.LogWarning("BIND failed to find action: " + _action);
                return;
            }
            KeyCode code = KeyCodeUtils.ConvertStringToKeyCode(_event);
            if (code == KeyCode.None)
            {
                Logging.LogWarning("BIND failed to find keycode: " + _event);
                return;
            }
            AddBinding(action, code, _value);
        }
        public void CreateAxisBinding(int axisIndex, string _action)
        {
            // Accepts indices 0 through 12 inclusive. Anything else logs and returns before the
            // action name is resolved.
            if (axisIndex < 0 || axisIndex > 12)
            {
                Logging.LogWarning("BINDAXIS axis index is out of range: " + axisIndex);
                return;
            }
            InputAction.Action action = InputAction.ConvertStringToAction(_action);
            if (action == InputAction.Action.None)
            {
                Logging.LogWarning("BINDAXIS failed to find action: " + _action);
                return;
            }
            AddAxisBinding(axisIndex, action);
        }

        /// <summary>
        /// Writes one command per line. Each axis gets a bindaxis line followed by its scaleaxis
        /// and deadzone lines; then each key gets a bind line; a blank line ends the set. An axis 2
        /// with default settings gives "bindaxis 2 &lt;action&gt;", "scaleaxis 2 1" and "deadzone 2
        /// 0.05". Deadzone uses N2 formatting, so it is rounded to two decimals in the current
        /// culture, while scale and key values use default formatting.
        /// </summary>
        public string GetBindingCommands()
        {
            string result = string.Empty;

            // axis bindings
            for (int axisIndex = 0; axisIndex < m_axisBindings.Count; ++axisIndex)
            {
                result += "bindaxis " + m_axisBindings[axisIndex].Index + " " + m_axisBindings[axisIndex].Action.ToString() + "\n";

                // Scale and deadzone lines follow their bindaxis line because ScaleAxis and
                // Deadzone below only adjust an axis binding that already exists.
                result += "scaleaxis " + m_axisBindings[axisIndex].Index + " " + m_axisBindings[axisIndex].Scale + "\n";
                result += "deadzone " + m_axisBindings[axisIndex].Index + " " + m_axisBindings[axisIndex].Deadzone.ToString("N2") + "\n";
            }

            // key bindings
            for (int i = 0; i < m_bindings.Count; ++i)
            {
                result += "bind " + m_bindings[i].Code.ToString() + " " + m_bindings[i].Action.ToString() + " " + m_bindings[i].Value.ToString() + "\n";
            }

            // done
            result += "\n";

            return result;
        }
    }

    private const int BindsetCount = 3;

    /// <summary>
    /// The current set. Every overload without an explicit Bindset goes through it, using its
    /// integer value as the array index.
    /// </summary>
    InputPrefs.Bindset m_currentBindset; 
    InputBindset[] m_bindSets = new InputBindset[BindsetCount];

    public InputBindings()
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            m_bindSets[i] = new InputBindset();
        }
    }

    // Axis Strings
    private static readonly string[,] s_axisStrings =
    {
        {   "joystick1analog1", "joystick1analog2", "joystick1analog3", "joystick1analog4", "joystick1analog5", "joystick1analog6", "joystick1analog7", "joystick1analog8" },
        {   "joystick2analog1", "joystick2analog2", "joystick2analog3", "joystick2analog4", "joystick2analog5", "joystick2analog6", "joystick2analog7", "joystick2analog8" },
        {   "joystick3analog1", "joystick3analog2", "joystick3analog3", "joystick3analog4", "joystick3analog5", "joystick3analog6", "joystick3analog7", "joystick3analog8" },
        {   "joystick4analog1", "joystick4analog2", "joystick4analog3", "joystick4analog4", "joystick4analog5", "joystick4analog6", "joystick4analog7", "joystick4analog8" }
    };

    /// <summary>
    /// Maps a 1-based device id and a 0-based axis to an entry of the 4×8 name table. A device id
    /// below 1 returns an empty string silently. Device ids above 4 or axes above 7 log an error
    /// and also return empty. Device 2, axis 3 reads row 1, column 3: "joystick2analog4".
    /// </summary>
    public static string GetAnalogString(int deviceId, int axisIndex)
    {
        if (deviceId < 1)
        {
            return string.Empty;
        }
        // Converted to a row index here, so the error below reports the zero-based value.
        deviceId--;
        if (deviceId > 3)
        {
            Logging.LogError("GetAnalogString can not get a string for deviceId: " + deviceId);
            return string.Empty;
        }
        if (axisIndex > 7)
        {
            Logging.LogError("GetAnalogString can not get a string for axis: " + axisIndex);
            return string.Empty;
        }
        return s_axisStrings[deviceId, axisIndex];
    }


    ///// PUBLIC /////
    public InputPrefs.Bindset BindSet { get { return m_currentBindset; } set { m_currentBindset = value; } }

    /// <summary>
    /// Starts with unbindall, then writes, for each of the three sets, a bindset line with its
    /// index followed by that set's own commands.
    /// </summary>
    public string GetBindingCommands()
    {
        string result = "unbindall\n\n";
        for (int setIndex = 0; setIndex < BindsetCount; ++setIndex)
        {
            result += "bindset " + setIndex + "\n";
            result += m_bindSets[setIndex].GetBindingCommands();
        }
        return result;
    }

    /// <summary>
    /// Each of the three sets writes into the list at the same index, so arBindings needs at least
    /// three non-null lists.
    /// </summary>
    public void CopyBindings(ref List<InputBinding>[] arBindings)
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            m_bindSets[i].CopyBindings(ref arBindings[i]);
        }
    }
    public void RestoreBindings(ref List<InputBinding>[] arBindings)
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            m_bindSets[i].RestoreBindings(ref arBindings[i]);
        }
    }
    /// <summary>
    /// Stops at the first set that differs. Axis bindings are not compared.
    /// </summary>
    public bool CompareBindings(ref List<InputBinding>[] arBindings)
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            if (!m_bindSets[i].CompareBindings(ref arBindings[i]))
            {
                return false;
            }
        }
        return true;
    }

    // ADD
    public void AddBinding(InputAction.Action action, KeyCode code)
    {
        // Binds in the current set with value 1.
        m_bindSets[(int)BindSet].AddBinding(action, code, 1);
    }
    public void AddAxisBinding(int axisIndex, InputAction.Action action)
    {
        m_bindSets[(int)BindSet].AddAxisBinding(axisIndex, action);
    }

    // DELETE
    public void DeleteBinding(InputPrefs.Bindset _bindset, KeyCode code)
    {
        m_bindSets[(int)_bindset].DeleteBinding(code);
    }
    
    /// <summary>
    /// Clears key and axis bindings in all three sets, whereas UnbindBindings below clears only key
    /// bindings.
    /// </summary>
    public void UnbindAll()
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            m_bindSets[i].UnbindAll();
        }
    }
    public void UnbindBindings()
    {
        for (int i = 0; i < BindsetCount; ++i)
        {
            m_bindSets[i].UnbindBindings();
        }
    }


    // CREATE
    public void CreateBinding(InputPrefs.Bindset _bindset, InputAction.Action action, float val, KeyCode code)
    {
        // Unlike the string overload, this does no validation. The action and key are added as
        // given, replacing any earlier binding for that key in the chosen set.
        m_bindSets[(int)_bindset].AddBinding(action, code, val);
    }

    // FIND
    public InputBinding FindBinding(InputPrefs.Bindset _bindset, KeyCode code)
    {
        return (m_bindSets[(int)_bindset].FindBinding(code));
    }
    public List<InputBinding> FindAllBindings(InputPrefs.Bindset _bindset, InputAction.Action action, float val)
    {
        return m_bindSets[(int)_bindset].FindAllBindings(action, val);
    }
    public List<InputBinding> FindAllBindings(InputPrefs.Bindset _bindset, KeyCode code)
    {
        return m_bindSets[(int)_bindset].FindAllBindings(code);
    }
    public InputAction.Action FindAction(KeyCode code)
    {
        return m_bindSets[(int)BindSet].FindAction(code);
    }
    public InputAction.Action FindAction(InputPrefs.Bindset _bindset, KeyCode code)
    {
        return m_bindSets[(int)_bindset].FindAction(code);
    }
    public KeyCode FindKeyCode(InputAction.Action action)
    {
        return m_bindSets[(int)BindSet].FindKeyCode(action);
    }
    public KeyCode FindKeyCode(InputPrefs.Bindset _bindset, InputAction.Action action)
    {
        return m_bindSets[(int)_bindset].FindKeyCode(action);
    }
    public KeyCode FindKeyCode(InputPrefs.Bindset _bindset, InputAction.Action action, float val)
    {
        return m_bindSets[(int)_bindset].FindKeyCode(action, val);
    }
    public float FindBindingValue(InputPrefs.Bindset _bindset, KeyCode code)
    {
        return m_bindSets[(int)_bindset].FindBindingValue(code);
    }
    public InputAxisBinding FindAxisBinding(InputPrefs.Bindset _bindset, int axisIndex)
    {
        return m_bindSets[(int)_bindset].FindAxisBinding(axisIndex);
    }

    // BIND
    public void CreateBinding(string _event, string _action, float _value)
    {
        // String-based binding always targets the current set, so BindSet must be changed
        // beforehand to fill another set.
        m_bindSets[(int)BindSet].CreateBinding(_event, _action, _value);
    }
    public void CreateAxisBinding(int axisIndex, string _action)
    {
        m_bindSets[(int)BindSet].CreateAxisBinding(axisIndex, _action);
    }
    
    /// <summary>
    /// Adjusts the current set's axis binding in place. With no binding for the index it logs a
    /// warning and changes nothing.
    /// </summary>
    public void ScaleAxis(int axisIndex, float axisScale)
    {
        InputAxisBinding axisBinding = FindAxisBinding(BindSet, axisIndex);
        if (axisBinding == null)
        {
            Logging.LogWarning("Could not find axis index: " + axisIndex);
            return;
        }
        axisBinding.SetScale(axisScale);
    }
    /// <summary>
    /// Same lookup as ScaleAxis, but a missing axis is reported through Logging.Log rather than as
    /// a warning.
    /// </summary>
    public void Deadzone(int axisIndex, float axisDeadzone)
    {
        InputAxisBinding axisBinding = FindAxisBinding(BindSet, axisIndex);
        if (axisBinding == null)
        {
            Logging.Log("could not find axis index: " + axisIndex, false);
            return;
        }
        axisBinding.SetDeadzone(axisDeadzone);
    }
}
