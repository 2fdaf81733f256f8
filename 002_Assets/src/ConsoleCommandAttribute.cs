/*
 * Attribute that carries a console command name and optional help text. The one-argument
 * constructor leaves Help null, and AttributeTargets.All lets it mark any member.
 */
using System;

////////////////////////////////////////////////////////////////////////////////////////////////////
// cmd attribute
[AttributeUsage(AttributeTargets.All)]
public class ConsoleCommandAttribute : Attribute
{
	// Constructor
	public ConsoleCommandAttribute(string name)
	{
		Name = name;
	}
	public ConsoleCommandAttribute(string name, string help)
	{
		Name = name;
		Help = help;
	}

	// Properties
	public string Name { get; private set; }
	public string Help { get; private set; }
}
