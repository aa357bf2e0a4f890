// Stand-in for the Opencoding debug console (Opencoding.Console), the in-game console of a development
// build. Its entry is DebugConsole.RunCommand(string line), which the start calls with each typed line:
// the first word names a registered [CommandHandler] (its Name or method name, ignoring case), the
// following words (double quotes keep spaces in one) are converted to the method's parameter types
// (string, bool, whole and decimal numbers, enums by name or number; missing optional parameters take
// their defaults), and the method is called. An unknown command or a bad argument prints an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Opencoding.CommandHandlerSystem;
using UnityEngine;

namespace Opencoding.Console
{
	public enum SaveFileDataType
	{
		Text,
		Binary
	}

	/// <summary>A file the console attaches when the player sends a report.</summary>
	public class SaveFileData
	{
		public string Name { get; }
		public byte[] Data { get; }
		public SaveFileDataType DataType { get; }

		public SaveFileData(string name, byte[] data, SaveFileDataType dataType)
		{
			Name = name;
			Data = data;
			DataType = dataType;
		}
	}

	public class DebugConsoleSettings
	{
		/// <summary>Whether the game's UI is blocked while the console's overlay is open.</summary>
		public bool DisableUGUIWhenOpen;
	}

	public class DebugConsole : MonoBehaviour
	{
		/// <summary>The console object in the scene, if there is one.</summary>
		public static DebugConsole Instance { get; private set; }

		/// <summary>The console's lines come from standard input; it has no overlay to show.</summary>
		public static bool IsVisible
		{
			get { return false; }
		}

		/// <summary>The providers of the files attached to a report.</summary>
		public static Func<IEnumerable<SaveFileData>> SaveFileProvider;

		public DebugConsoleSettings Settings = new DebugConsoleSettings();

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Runs one typed line. Returns false, after printing why, when the command is unknown or an
		/// argument does not fit; an exception thrown by the command is printed too.
		/// </summary>
		public static bool RunCommand(string line)
		{
			List<string> words = Split(line);
			if (words.Count == 0)
			{
				return false;
			}
			CommandHandlers.Command command = CommandHandlers.Find(words[0]);
			if (command == null)
			{
				Debug.LogError("Unknown command: " + words[0]);
				return false;
			}

			ParameterInfo[] parameters = command.method.GetParameters();
			if (words.Count - 1 > parameters.Length)
			{
				Debug.LogError(command.name + " takes " + parameters.Length + " argument(s), " + (words.Count - 1) + " given");
				return false;
			}
			object[] args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				if (i + 1 < words.Count)
				{
					if (!TryConvert(words[i + 1], parameters[i].ParameterType, out args[i]))
					{
						Debug.LogError(command.name + ": '" + words[i + 1] + "' is not a valid " + parameters[i].ParameterType.Name + " for " + parameters[i].Name);
						return false;
					}
				}
				else if (parameters[i].IsOptional)
				{
					args[i] = Type.Missing;
				}
				else
				{
					Debug.LogError(command.name + ": missing argument " + parameters[i].Name + " (" + parameters[i].ParameterType.Name + ")");
					return false;
				}
			}

			try
			{
				command.method.Invoke(command.target, BindingFlags.Default, null, args, CultureInfo.InvariantCulture);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		private static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = null;
			bool quoted = false;
			foreach (char c in line ?? string.Empty)
			{
				if (c == '"')
				{
					quoted = !quoted;
					word = word ?? new StringBuilder();
				}
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (word != null)
					{
						words.Add(word.ToString());
						word = null;
					}
				}
				else
				{
					(word = word ?? new StringBuilder()).Append(c);
				}
			}
			if (word != null)
			{
				words.Add(word.ToString());
			}
			return words;
		}

		private static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(string))
			{
				value = text;
				return true;
			}
			if (type == typeof(bool))
			{
				bool b;
				if (bool.TryParse(text, out b) || text == "0" || text == "1")
				{
					value = b || text == "1";
					return true;
				}
				return false;
			}
			if (type.IsEnum)
			{
				object parsed;
				if (Enum.TryParse(type, text, true, out parsed) && Enum.IsDefined(type, parsed))
				{
					value = parsed;
					return true;
				}
				return false;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				try
				{
					value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
				{
					return false;
				}
			}
			return false;
		}
	}
}
