using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System;

////////////////////////////////////////////////////////////////////////////////////////////////////
// cmd
public sealed class ConsoleCommand
{
	// Methods + attributes go in this list to be invoked on cmd execution
	private class Cmd
	{
		// Constructor
		public Cmd(MethodInfo m, object s)
		{
			Method = m;
			Script = s;
		}

		// Properties
		public MethodInfo Method { get; private set; }
		public object 	  Script { get; private set; }
	}

	// Constructor
	public ConsoleCommand(string cmdName, string cmdHelp)
	{
		name = cmdName;
		help = cmdHelp;
	}

	// Fields
	private string name = string.Empty;
	private string help = string.Empty;
	/// <summary>
	/// These are overloads ordered by parameter count. Each entry has exactly one more parameter
	/// than the previous, and the shared leading parameters have the same types.
	/// </summary>
	private List<Cmd> cmds = new List<Cmd>();

	// Properties
	public string Name { get { return name; } }

	public string Help { get { return help; } set { help = value; } }

	public string Usage
	{
		get
		{
			if (cmds.Count == 0)
			{
				return name + ": no method binding";
			}

			// build string 'usage'
			string u = " Usage: " + name;
			// The first binding's parameters are required. Each later binding adds one optional
			// argument, named after its last parameter.
			foreach (ParameterInfo pi in cmds[0].Method.GetParameters())
			{
				u += " [" + pi.Name + "]";
			}

			for (int i = 1; i < cmds.Count; ++i)
			{
				ParameterInfo[] pia = cmds[i].Method.GetParameters();
				u += " <" + pia[pia.Length - 1].Name + ">";
			}

			return u;
		}
	}

	// Methods
	public bool Add(MethodInfo method, object script, ref string error)
	{
		// is method already mapped?
		if (cmds.Count != 0)
		{
			// do we have the correct number of parameter added?
			ParameterInfo[] pi1 = cmds[cmds.Count - 1].Method.GetParameters();
			ParameterInfo[] pi2 = method.GetParameters();
			// Rejecting anything else keeps the one-extra-parameter order that Call relies on to
			// pick a binding by argument count.
			if (pi2.Length != pi1.Length + 1)
			{
				error = "Cant add method '" + method.Name + "' to command '" + name + "'. Additional methods must be added in increments of one parameter at a time";
				return false;
			}
			// are the parameters of our new methods version the same type as before?
			for (int i = 0; i < pi1.Length; ++i)
			{
				if (pi1[i].ParameterType != pi2[i].ParameterType)
				{
					error = "Cant add method '" + method.Name + "' to command '" + name + "'. Parameter index (" + i + ") does not match the previous definition";
					return false;
				}
			}
		}

		// add to command list
		cmds.Add(new Cmd(method, script));
		return true;
	}

	public bool Call(string[] args, ref string error)
	{
		// execute command
		if (cmds.Count == 0)
		{
			error = name + ": no method binding";
			return false;
		}

		int min = cmds[0].Method.GetParameters().Length;
		int max = min + cmds.Count - 1;
		// args[0] is the command name itself. For example, bindings with 1, 2 and 3 parameters
		// give min 1 and max 3; "cmd a b" has argCount 2 and uses cmds[1].
		int argCount = args.Length - 1;

		// check bounds
		if (argCount < min)
		{
			error = name + ": Too few arguments";
			return false;
		}

		if (argCount > max)
		{
			error = name + ": Too many arguments";
			return false;
		}
	
		// get command method and parameters
		Cmd cmd = cmds[argCount - min];
		ParameterInfo[] parameters = cmd.Method.GetParameters();

		// fill argument array from command input
		object[] invokeargs = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; ++i)
		{
			// error checking
			Type paramtype = parameters[i].ParameterType;
			try
			{
				TypeConverter cv = TypeDescriptor.GetConverter(paramtype);
				if (cv != null)
				{
					// Any exception from the conversion is reported as an invalid parameter by the
					// catch below.
					invokeargs[i] = cv.ConvertFromString(args[i + 1]);
				}
				else 
				{
					error = name + ": Parameter type '" + parameters[i].ParameterType.Name + "' is not supported for name '" + parameters[i].Name + "'";
					return false;
				}
			}
			catch
			{
				error = name + ": Invalid parameter '" + args[i + 1] + "' for '" + parameters[i].Name + "'";
				return false;
			}
		}
		
		// invoke correct method according to input
		cmd.Method.Invoke(cmd.Script, invokeargs);
		return true;
	}
}
