/// <summary>
/// A named debug console command. The handler gets the command name and the
/// words of the line (args[0] is the command name itself).
/// </summary>
public class ConsoleCommand
{
	private string m_name;
	private string m_help;
	private ConsoleCommandFn m_fn;
	private DebugConsole.CommandFlag m_flag;

	public ConsoleCommand()
	{
		m_name = string.Empty;
		m_help = string.Empty;
	}

	public ConsoleCommand(string name, string help, ConsoleCommandFn fn, DebugConsole.CommandFlag flag)
	{
		m_name = name;
		m_help = help;
		m_fn = fn;
		m_flag = flag;

		DebugConsole.RegisterCommand(this);
	}

	public string Name
	{
		get { return m_name; }
	}

	public string Help
	{
		get { return m_help; }
	}

	public DebugConsole.CommandFlag Flag
	{
		get { return m_flag; }
	}

	public void Execute(string[] args)
	{
		if (m_fn != null)
		{
			m_fn(m_name, args);
		}
	}

	/// <summary>
	/// Prints a line of command output in the console.
	/// </summary>
	public void LogToConsole(string text)
	{
		Logging.Log(text);
	}
}
