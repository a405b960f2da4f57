///-----------------------------------------------------------------
/// <summary>
/// VariableDB
/// 
/// Hash based implementation of Name:Value strored in a dictionary.
/// Can store integers, floats, and strings, cast as a Variable class
/// The JSON works somewhat like XML, but I did not want to use the 
/// XMLSerializer class
/// </summary>
/// <remarks>This contributes to Development Debugging</remarks>
/// <remarks>Use the ConsoleVariable VarDBEdit To open up a local editor</remarks>
///-----------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Globalization;
using UnityEngine;


/// <summary>
/// VariableDB
/// </summary>
public class VariableDatabase : GameSystem 
{
    public delegate void VariableChangeHandler(VariableDBArgs args);
    /// <summary>
    /// NotifyChanged invokes this before each write. While nothing is attached, NotifyChanged
    /// returns at once, which also skips the breakpoint check.
    /// </summary>
    public VariableChangeHandler VariableChanged;

    /// <summary>
    /// Committed store: written at edit time and during Load, and the only store ToJSON saves.
    /// OrderedDictionary keeps insertion order and replaces an existing key's value in place, so
    /// saved entries and GetKeys follow first-insertion order.
    /// </summary>
    OrderedDictionary m_dictionary = new OrderedDictionary();
    /// <summary>
    /// Working copy used in play mode. Its changes reach m_dictionary only through Commit, and
    /// RevertUncommitted throws them away.
    /// </summary>
    OrderedDictionary m_dictionaryUncommitted = new OrderedDictionary();

    HashSet<string> m_breakpoints = new HashSet<string>();

    /// <summary>
    /// True only inside Load, so FromJSON writes to m_dictionary even in play mode and breakpoints
    /// stay silent.
    /// </summary>
    bool m_loading = false;
    bool m_debugLog = false;

    /// <summary>
    /// CTOR
    /// </summary>
    public VariableDatabase()
	{
        DebugLog("[VARDB] - [VariableDB] CTOR ");
        Init();
	}

    private void DebugLog(string str)
    {
        // Logging stays off unless m_debugLog is changed, and even then it happens only in play
        // mode.
        if (m_debugLog == false)
            return;

        if (Application.isPlaying)
            Logging.LogWarning("[VARDB] - " + str);
    }

    /// <summary>
    /// Every read and write picks its store here: the working copy in play mode, the committed one
    /// in edit mode or while Load runs.
    /// </summary>
    bool UseUncommittedDictionary()
    {
        if (!Application.isPlaying)
            return false;

        if (m_loading)
            return false;

        return true;
    }

    OrderedDictionary GetDictionary()
    {
        if (UseUncommittedDictionary())
            return m_dictionaryUncommitted;

        return m_dictionary;
    }
     

    public void Init()
    {
        Load();
        // Load fills m_dictionary, so reverting afterwards mirrors it into the working copy and
        // both start equal.
        RevertUncommitted();
    }
    
    public void Clear()
    {
        DebugLog("[VariableDB] Clear");
        m_dictionary.Clear();
        m_dictionaryUncommitted.Clear();
    }

    public void GetInfo(out string info)
    {
        info = "VarDB is using the ";
        info += UseUncommittedDictionary() ? "Uncommitted Dictionary" : "Dictionary";
        // Counts read committed:uncommitted, e.g. (12:14) after two new keys were set in play
        // mode.
        info += ". (" + m_dictionary.Count + ":" + m_dictionaryUncommitted.Count + ")";
    }

    public void Commit()
    {
        DebugLog("[VariableDB] Commit");

        // The committed store is replaced wholesale. Both stores then hold the same Variable
        // objects, so changing one obtained from GetVariable shows in both until a setter stores a
        // new one.
        m_dictionary.Clear();

        foreach(DictionaryEntry value in m_dictionaryUncommitted)
        {
            m_dictionary.Add(value.Key, value.Value);
        }
    }

    public void RevertUncommitted()
    {
        DebugLog("[VariableDB] Revert Uncommitted.");

        m_dictionaryUncommitted.Clear();

        foreach( DictionaryEntry value in m_dictionary )
        {
            m_dictionaryUncommitted.Add( value.Key, value.Value );
        }

    }


    public void Load()
    {
        DebugLog("[VariableDB] Load.");

        m_loading = true;

        string json = FileSystem.LoadResourceText(FilePaths.VariableDBPath);
        // An empty resource leaves the current contents alone. Otherwise Clear empties both stores
        // first, so the working copy stays empty until RevertUncommitted runs.
        if (json.Length > 0)
        {
            Clear();
            FromJSON(json);
        }

        m_loading = false;
        
    }

    public void Save()
    {
        // Only committed, edit-time variables are written, and StreamWriter overwrites any
        // existing file at that path.
        string str = ToJSON();

        using (StreamWriter sw = new StreamWriter(FilePaths.VariableDBPath))
        {
            sw.Write(str);
        }
    }

    /// <summary>
    /// Count property
    /// </summary>
    public int Count
    {
        get {return GetDictionary().Count;}
        // Assignments are ignored; the value always reflects the store that GetDictionary picks.
        set { }
    }

    void NotifyChanged(string key, ref Variable variable)
    {
        if( VariableChanged == null )
            return;

        CheckBreakpoint(key, "value changed to " + variable.m_var.ToString());

        VariableDBArgs args = new VariableDBArgs(key, variable.m_type);
        switch(variable.m_type)
        {
            case VarType.Integer:
                // Old values are read before the caller stores the new Variable, which is why
                // every setter notifies first. A new key reports 0 or an empty string, and a new
                // number written over a value of another type reports 0.
                args.m_oldIntVal = GetIntValue( key );
                args.m_newIntVal = (int)variable.m_var;
                break;
            case VarType.Float:
                args.m_oldFloatVal = GetFloatValue( key );
                args.m_newFloatVal = (float)variable.m_var;
                break;
            // Covers the String and Invalid types.
            default:
                args.m_oldStringVal = GetStringValue( key );
                args.m_newStringVal = variable.m_var as string;
                break;
        }

        VariableChanged( args );

    }

    public void Set(string key, string val, bool editmode = false)
    {
        // For an existing Integer or Float key, the string is parsed into that type. With an
        // Integer key, "42" stores 42, while "4.5" throws in Int32.Parse, is logged and leaves the
        // value unchanged.
        if (Exists(key))
        {
            // try to match the type if they are numeric
            // don't try to convert a string to a number, or
            // a number to a string

            switch (GetType(key))
            {
                case VarType.Integer:
                {
                    try
                    {
                        int varval = Int32.Parse(val);
                        SetInt(key, varval);
                    }
                    catch (Exception oEx)
                    {
                        Logging.Log("Exception" + oEx);
                    }
                    return;
                }
                case VarType.Float:
                {
                    try 
                    {
                        float varval = float.Parse(val);
                        SetFloat(key, varval);
                    }
                    catch (Exception oEx)
                    {
                        Logging.Log("Exception" + oEx);
                    }
                    return;
                }
            }
        }

        // if the var doesn't already exist, set it as a string
        Variable variable = new Variable(VarType.String, val, editmode);

        NotifyChanged( key, ref variable );

        GetDictionary()[key] = variable;

        DebugLog("[VariableDB] - New Var: " + key + " [STRING]");
    }

    public void SetInt(string key, int val, bool editmode = false)
    {
        // Always stores a fresh Integer, replacing a value of any earlier type.
        Variable variable = new Variable(VarType.Integer, val, editmode);

        NotifyChanged( key, ref variable );

        GetDictionary()[key] = variable;
        DebugLog("[VariableDB] - New Var: " + key + " [INT]");
    }

    public void SetFloat(string key, float val, bool editmode = false)
    {
        Variable variable = new Variable(VarType.Float, val, editmode);

        NotifyChanged( key, ref variable );

        GetDictionary()[key] = variable;
        DebugLog("[VariableDB] - New Var: " + key + " [FLOAT]");
    }

    public int GetKeys(out string[] keys)
    {
        keys = new string[GetDictionary().Keys.Count];
        GetDictionary().Keys.CopyTo(keys, 0);
        return GetDictionary().Count;
    }


    public Variable GetVariable(string key)
    {
        // OrderedDictionary returns null for a missing key, so this does too.
        Variable value = GetDictionary()[key] as Variable;
        return value;
    }

    public VarType GetType(string key)
    {
        if (!Exists(key))
            return VarType.Invalid;

        Variable value = GetDictionary()[key] as Variable;
        return value.m_type;
    }

    public string GetStringValue(string key)
    {
        if (!Exists(key))
            return string.Empty;

        Variable value = GetDictionary()[key] as Variable;
        // Numbers are formatted with the current culture, unlike the invariant float text that
        // ToJSON writes.
        if (value.m_type == VarType.String)
            return value.m_var as string;

        try
        {
            switch( value.m_type )
            {
                case VarType.Integer:
                    return ((int) value.m_var).ToString();
                case VarType.Float:
                    return ((float) value.m_var).ToString();
            }
        }
        catch (Exception oEx) 
        {
            Logging.Log("Exception" + oEx);
            return string.Empty;
        }

        return string.Empty;
    }

    public int GetIntValue(string key)
    {
        if (!Exists( key ))
            return 0;

        Variable value = GetDictionary()[key] as Variable;

        if (value == null)
        {
            DebugTools.Assert(value != null, "VariableDB key: " + key + " exists in the DB but the Variable is null.");
            return 0;
        }

        // A Float entry yields 0 here rather than being converted, unlike Variable.Integer.
        if (value.m_type == VarType.Integer)
            return (int) value.m_var;

        return 0;
    }

    public float GetFloatValue(string key)
    {
        if (!Exists( key ))
            return 0.0f;

        Variable value = GetDictionary()[key] as Variable;

        if (value == null)
        {
            DebugTools.Assert(value != null, "VariableDB key: " + key + " exists in the DB but the Variable is null.");
            return 0.0f;
        }

        // An Integer entry yields 0.0 here rather than being widened.
        if (value.m_type == VarType.Float)
            return (float) value.m_var;

        return 0.0f;

    }

    public bool Exists(string key)
    {
        return GetDictionary().Contains(key);
    }

    /*
     * Utilities
     */

    public void IncrementInt(string key, int count = 1)
    {
        // A missing key is created with count, e.g. IncrementInt("k", 3) gives 3. An existing key
        // of another type is left unchanged.
        if (!Exists(key))
        {
            SetInt(key, count);
            return;
        }

        Variable value = GetDictionary()[key] as Variable;
        if (value.m_type == VarType.Integer)
        {
            SetInt(key, (int)value.m_var + count);
        }
    }

    public void DecrementInt(string key, int count = 1)
    {
        // A missing key starts at -count, so DecrementInt("k") gives -1.
        if (!Exists(key))
        {
            SetInt(key, -count);
            return;
        }

        Variable value = GetDictionary()[key] as Variable;
        if (value.m_type == VarType.Integer)
        {
            SetInt(key, (int)value.m_var - count);
        }
    }

    public void IncrementFloat(string key, float count = 1.0f)
    {
        // Same rules as IncrementInt, for floats: a missing key starts at count, and a non-Float
        // key is left as it is.
        if (!Exists(key))
        {
            SetFloat(key, count);
            return;
        }

        Variable value = GetDictionary()[key] as Variable;
        if (value.m_type == VarType.Float)
        {
            SetFloat(key, (float)value.m_var + count);
        }
    }

    public void DecrementFloat(string key, float count = 1.0f)
    {
        // A missing key starts at -count, e.g. -1.0 with the default.
        if (!Exists(key))
        {
            SetFloat(key, -count);
            return;
        }

        Variable value = GetDictionary()[key] as Variable;
        if (value.m_type == VarType.Float)
        {
            SetFloat(key, (float)value.m_var - count);
        }
    }


    /*
     * Serialization Methods
     */

    /*
     * The JSON works something like the following
     * 
     * { "entry": 
     *      {   key     :   "VDB-Player_Health",
     *          value   :   "1000",
     *          type    :   "Integer" 
     *      }
     * }
     * 
     */
    public string ToJSON()
    {
        // Every entry is added under the same field name "entry", and FromJSON reads them back by
        // walking the root's list rather than by name.
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        foreach (DictionaryEntry entry in m_dictionary)
        {
            JSONObject variable_data = new JSONObject(JSONObject.Type.OBJECT);

            variable_data.AddField("key", entry.Key.ToString());

            Variable variable = entry.Value as Variable;
            // Variables set without editmode, such as runtime values, are left out of the file.
            if (variable.m_editTimeVariable == false)
                continue;

            switch (variable.m_type)
            {
                case VarType.Integer:
                    variable_data.AddField("value", ((int)variable.m_var).ToString());
                    variable_data.AddField("type", "Integer");
                    break;
                case VarType.Float:
                    // Invariant culture matches the parse in FromJSON, so a value like 0.5
                    // round-trips whatever the system locale.
                    variable_data.AddField("value", ((float)variable.m_var).ToString(CultureInfo.InvariantCulture));
                    variable_data.AddField("type", "Float");
                    break;
                default:
                    variable_data.AddField("value", variable.m_var.ToString());
                    variable_data.AddField("type", "String");
                    break;
            }
            json.AddField("entry", variable_data);
        }

        return json.Print( true );
    }

    public bool FromJSON(string json)
    {
        JSONObject jsonObject = new JSONObject(json);


        // Returns false only when the root is not an object. Individual entries that fail to parse
        // are logged and skipped.
        if( jsonObject.type == JSONObject.Type.OBJECT )
        {
            for(int i=0;i<jsonObject.list.Count; i++)
            {
                JSONObject obj = jsonObject.list[i];
                string key = obj["key"].str;
                string value = obj["value"].str;
                string type = obj["type"].str;

                switch( type )
                {
                    case "Integer":
                        try
                        {
                            int varval = Int32.Parse(value);
                            // Loaded variables are marked edit-time so that a later Save writes
                            // them back.
                            SetInt(key, varval, true);
                        }
                        catch (Exception oEx)
                        {
                            Logging.Log(string.Empty + oEx);
                        }
                        break;

                    case "Float":
                        try 
                        {
                            float varval = float.Parse(value, CultureInfo.InvariantCulture);
                            SetFloat(key, varval, true);
                        }
                        catch (Exception oEx)
                        {
                            Logging.Log(string.Empty + oEx);
                        }
                        break;

                    default:
                        // Any other type text, "String" included, goes through Set, which still
                        // parses into the type of an existing Integer or Float key.
                        Set(key, value, true);
                        break;
                }
            }
            return true;
        }
        return false;
    }

    #region DEBUGGING

    bool CheckBreakpoint(string name, string msg)
    {
        // Skipped during Load so that reading the file never breaks.
        if (m_loading)
            return false;

        if (m_breakpoints.Count == 0)
            return false;

        if (m_breakpoints.Contains(name))
        {
            DebugTools.Break(" breakpoint hit for variable " + name + ". " + msg + ".");
            return true;
        }

        return false;
    }


    public void ClearBreakpoints()
    {
        m_breakpoints.Clear();
    }

    public int GetBreakpoints(out string[] names)
    {
        names = new string[m_breakpoints.Count];
        // HashSet order is unspecified, so the names come back in no set order.
        m_breakpoints.CopyTo(names);
        return names.Length;
    }

    public void AddBreakpoint(string name)
    {
        // Adding a name twice or removing an absent one has no effect.
        m_breakpoints.Add(name);
    }

    public void RemoveBreakpoint(string name)
    {
        m_breakpoints.Remove(name);
    }
    #endregion
}
