// Stand-in for the Opencoding debug console's command system (Opencoding.CommandHandlerSystem): methods
// marked [CommandHandler] become console commands once their type (static methods) or object (instance
// methods) is registered. A command is found by its Name, or else the method's name, ignoring case; the
// typed line is run by Opencoding.Console.DebugConsole.RunCommand.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandHandlerAttribute : Attribute
	{
		/// <summary>The command's name; the method's name when not set.</summary>
		public string Name { get; set; }
	}

	/// <summary>
	/// Names the static method (of the given type) that lists the values offered for a parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class AutocompleteAttribute : Attribute
	{
		public Type Type { get; }
		public string MethodName { get; }

		public AutocompleteAttribute(Type type, string methodName)
		{
			Type = type;
			MethodName = methodName;
		}
	}

	public static class CommandHandlers
	{
		internal class Command
		{
			public string name;
			public MethodInfo method;
			public object target;
			public object owner;
		}

		private static readonly List<Command> commands = new List<Command>();

		/// <summary>Registers the [CommandHandler] static methods of the type.</summary>
		public static void RegisterCommandHandlers(Type type)
		{
			Register(type, null, type);
		}

		/// <summary>Registers the [CommandHandler] instance methods of the object.</summary>
		public static void RegisterCommandHandlers(object instance)
		{
			if (instance != null)
			{
				Register(instance.GetType(), instance, instance);
			}
		}

		/// <summary>Removes the commands registered for the type or the object.</summary>
		public static void UnregisterCommandHandlers(object typeOrInstance)
		{
			commands.RemoveAll(c => ReferenceEquals(c.owner, typeOrInstance));
		}

		private static void Register(Type type, object target, object owner)
		{
			commands.RemoveAll(c => ReferenceEquals(c.owner, owner));
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags | BindingFlags.DeclaredOnly))
				{
					CommandHandlerAttribute attribute = method.GetCustomAttribute<CommandHandlerAttribute>();
					if (attribute == null || method.ContainsGenericParameters)
					{
						continue;
					}
					string name = string.IsNullOrEmpty(attribute.Name) ? method.Name : attribute.Name;
					if (commands.Exists(c => ReferenceEquals(c.owner, owner) && string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase)))
					{
						continue;
					}
					commands.Add(new Command { name = name, method = method, target = target, owner = owner });
				}
			}
		}

		/// <summary>The command registered last under that name, ignoring case; null when none is.</summary>
		internal static Command Find(string name)
		{
			return commands.FindLast(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
