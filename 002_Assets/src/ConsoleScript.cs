using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

////////////////////////////////////////////////////////////////////////////////////////////////////
// in-game console: the base of console command scripts, which gathers their [ConsoleCommand]
// methods, and the console that runs a typed line and prints the log
public class ConsoleScript : MonoBehaviour
{
	// Fields
	private static Dictionary<string, ConsoleCommand> sm_commands = new Dictionary<string, ConsoleCommand>();
	private static ConsoleScript sm_console;
	private string m_input = string.Empty;

	// Methods
	protected virtual void Awake()
	{
		if (sm_console == null)
		{
			sm_console = this;
		}

		// map this script's command methods, fewest parameters first
		string error = string.Empty;
		foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(m => m.GetParameters().Length))
		{
			foreach (ConsoleCommandAttribute attribute in method.GetCustomAttributes(typeof(ConsoleCommandAttribute), true))
			{
				ConsoleCommand cmd;
				if (!sm_commands.TryGetValue(attribute.Name, out cmd))
				{
					cmd = new ConsoleCommand(attribute.Name, attribute.Help);
					sm_commands.Add(attribute.Name, cmd);
				}
				if (!cmd.Add(method, this, ref error))
				{
					Print(error, Color.red);
				}
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if (sm_console == this)
		{
			sm_console = null;
			sm_commands.Clear();
		}
	}

	protected virtual void Update()
	{
		if (sm_console != this)
		{
			return;
		}

		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				m_input = m_input.Length > 0 ? m_input.Substring(0, m_input.Length - 1) : m_input;
			}
			else if (c == '\n' || c == '\r')
			{
				Execute(m_input);
				m_input = string.Empty;
			}
			else
			{
				m_input += c;
			}
		}
	}

	public void Execute(string line)
	{
		string[] args = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0)
		{
			return;
		}

		Print("> " + line, Color.white);
		ConsoleCommand cmd;
		string error = string.Empty;
		if (!sm_commands.TryGetValue(args[0], out cmd))
		{
			Print(args[0] + ": Unknown command", Color.red);
		}
		else if (!cmd.Call(args, ref error))
		{
			Print(error, Color.red);
			Print(cmd.Usage, Color.white);
		}
	}

	public void Print(string message, Color color)
	{
		Debug.Log(message);
	}
}
