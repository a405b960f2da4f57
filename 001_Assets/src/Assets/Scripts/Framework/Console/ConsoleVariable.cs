/// <summary>
/// A named variable the debug console can read and set ("name value").
/// Every ConsoleVariable of the same name shares one value, and a value set by a
/// console script before the variable is created in code is kept.
/// </summary>
public class ConsoleVariable
{
	private string m_name;
	private Variable m_variable;

	public ConsoleVariable()
	{
		m_name = string.Empty;
		m_variable = new Variable(0);
	}

	public ConsoleVariable(string name)
	{
		m_name = name;
		m_variable = DebugConsole.RegisterVariable(name, new Variable(0));
	}

	public ConsoleVariable(string name, int defaultValue)
	{
		m_name = name;
		m_variable = DebugConsole.RegisterVariable(name, new Variable(defaultValue));
	}

	public ConsoleVariable(string name, string defaultValue)
	{
		m_name = name;
		m_variable = DebugConsole.RegisterVariable(name, new Variable(defaultValue));
	}

	public ConsoleVariable(string name, VarFlag flag)
		: this(name)
	{
		m_variable.m_flag = flag;
	}

	public ConsoleVariable(string name, int defaultValue, VarFlag flag)
		: this(name, defaultValue)
	{
		m_variable.m_flag = flag;
	}

	public string Name
	{
		get { return m_name; }
	}

	public int Integer
	{
		get { return m_variable.Integer; }
	}

	public float Float
	{
		get { return m_variable.Float; }
	}

	public string String
	{
		get { return m_variable.String; }
	}

	public void Set(int value)
	{
		m_variable.Set(value);
	}
}
