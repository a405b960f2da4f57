using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Debug console: holds the console variables and commands, runs console scripts
/// (one "name value..." per line) and draws a typed console when enabled.
/// </summary>
public class DebugConsole : GameSystem
{
	public enum CommandFlag
	{
		Public,
	}

	private const int MAX_OUTPUT_LINES = 100;
	private const float LINE_HEIGHT = 20.0f;

	// Variables and commands register here whether or not a console exists yet.
	private static Dictionary<string, Variable> s_variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
	private static Dictionary<string, ConsoleCommand> s_commands = new Dictionary<string, ConsoleCommand>(StringComparer.OrdinalIgnoreCase);

	private static DebugConsole s_instance;

	private bool m_enabled;
	private string m_inputLine = string.Empty;
	private List<string> m_output = new List<string>();
	private List<string> m_queuedCommands = new List<string>();

	private ConsoleCommand m_resetCommand;

	public DebugConsole()
	{
		s_instance = this;

		m_resetCommand = new ConsoleCommand("reset", "Resets the game back to the start", ResetCommandFn, CommandFlag.Public);
	}

	public static DebugConsole Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// True while the console is open (it then takes the keyboard).
	/// </summary>
	public bool Enabled
	{
		get { return m_enabled; }
		set { m_enabled = value; }
	}

	/// <summary>
	/// The lines printed in the console, oldest first.
	/// </summary>
	public List<string> Output
	{
		get { return m_output; }
	}

	#region Registry

	/// <summary>
	/// Registers a console variable and returns the variable to use for that name:
	/// the one already registered if there is one (converted to the type of the given default),
	/// otherwise the given default.
	/// </summary>
	public static Variable RegisterVariable(string name, Variable defaultValue)
	{
		Variable existing;
		if (s_variables.TryGetValue(name, out existing))
		{
			if (existing.m_type != defaultValue.m_type)
			{
				// set by a script before the code declared it
				string text = Convert.ToString(existing.m_var, CultureInfo.InvariantCulture);
				existing.m_type = defaultValue.m_type;
				existing.Set(text);
			}
			return existing;
		}

		s_variables[name] = defaultValue;
		return defaultValue;
	}

	public static void RegisterCommand(ConsoleCommand command)
	{
		s_commands[command.Name] = command;
	}

	public bool GetConsoleVariable(string name, out Variable variable)
	{
		return s_variables.TryGetValue(name, out variable);
	}

	#endregion

	#region Execution

	/// <summary>
	/// Runs a console script: a text resource, or a file on disk for a rooted path.
	/// </summary>
	public void ExecScript(string path)
	{
		string script = FileSystem.LoadResourceText(path);
		if (string.IsNullOrEmpty(script))
			return;

		string[] lines = script.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			Exec(lines[i]);
		}
	}

	/// <summary>
	/// Runs a console line on the next update.
	/// </summary>
	public void QueueCommand(string line)
	{
		m_queuedCommands.Add(line);
	}

	/// <summary>
	/// Runs one console line: "command args...", "variable value" sets a variable,
	/// "variable" prints its value. Comments (// or #) and blank lines are skipped.
	/// </summary>
	private void Exec(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("//") || line.StartsWith("#"))
			return;

		string[] args = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		string name = args[0];

		ConsoleCommand command;
		if (s_commands.TryGetValue(name, out command))
		{
			command.Execute(args);
			return;
		}

		Variable variable;
		bool exists = s_variables.TryGetValue(name, out variable);

		if (args.Length == 1)
		{
			if (exists)
				Print(name + " = " + Convert.ToString(variable.m_var, CultureInfo.InvariantCulture));
			else
				Print("Unknown command or variable: " + name);
			return;
		}

		string value = line.Substring(name.Length).Trim();
		if (exists)
		{
			variable.Set(value);
		}
		else
		{
			// a variable no code has declared yet: typed from its value
			int i;
			float f;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				variable = new Variable(i);
			else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				variable = new Variable(f);
			else
				variable = new Variable(value);
			s_variables[name] = variable;
		}
	}

	private void ResetCommandFn(string command, string[] args)
	{
		if (GamestateManager.HasInstance())
		{
			GamestateManager.Instance.ResetGameDemo();
		}
	}

	#endregion

	#region Output

	/// <summary>
	/// Adds a line to the console output (if there is a console).
	/// </summary>
	public static void Print(string text)
	{
		DebugConsole console = s_instance;
		if (console == null)
			return;

		lock (console.m_output)
		{
			if (console.m_output.Count >= MAX_OUTPUT_LINES)
				console.m_output.RemoveAt(0);
			console.m_output.Add(text);
		}
	}

	#endregion

	#region GameSystem

	/// <summary>
	/// Runs the user's autoexec script (beside the key bindings) before the systems read their variables.
	/// </summary>
	public override void OnStart()
	{
		string path = FilePaths.PersistentDataPath + (Application.platform == RuntimePlatform.Android ? BELVONIADeviceCapabilities.GetAndroidAutoexecSuffix() : "/autoexec.txt");
		if (System.IO.File.Exists(path))
			ExecScript(path);
	}

	public override void OnUpdate()
	{
		DebugTools.BeginProfile("DebugConsole");

		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			m_enabled = !m_enabled;
			m_inputLine = string.Empty;
		}

		if (m_enabled && Input.GetKeyDown(KeyCode.Return))
		{
			string line = m_inputLine.Replace("`", string.Empty);
			m_inputLine = string.Empty;
			Print("> " + line);
			Exec(line);
		}

		if (m_queuedCommands.Count > 0)
		{
			// commands queued while these run wait for the next update
			string[] queued = m_queuedCommands.ToArray();
			m_queuedCommands.Clear();
			for (int i = 0; i < queued.Length; ++i)
			{
				Exec(queued[i]);
			}
		}

		DebugTools.EndProfile();
	}

	public override void OnDrawDebugGUI()
	{
		if (!m_enabled)
			return;

		Rect rc = new Rect(0, 0, Screen.width, Screen.height * 0.5f);
		GUI.Box(rc, "Console");

		float y = rc.yMax - LINE_HEIGHT * 2.0f;
		lock (m_output)
		{
			for (int i = m_output.Count - 1; i >= 0 && y > rc.y + LINE_HEIGHT; --i)
			{
				GUI.Label(new Rect(rc.x + 5, y, rc.width - 10, LINE_HEIGHT), m_output[i]);
				y -= LINE_HEIGHT;
			}
		}

		m_inputLine = GUI.TextField(new Rect(rc.x + 5, rc.yMax - LINE_HEIGHT - 2, rc.width - 10, LINE_HEIGHT), m_inputLine);
	}

	public override void OnShutdown()
	{
		if (s_instance == this)
			s_instance = null;
	}

	#endregion
}
