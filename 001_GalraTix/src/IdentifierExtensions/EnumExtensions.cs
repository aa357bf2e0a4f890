using System;
using System.Collections.Generic;
using System.Reflection;

namespace IdentifierExtensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// A Generic way of retrieving an enumerator's custom attribute
	    /// </summary>
		public static T GetAttribute<T>(this Enum value) where T : Attribute
		{
			// Returns null when the member has no T. A value with no single named member, like a
			// combined flags value, finds no member and also returns null.
			Type type = value.GetType();
			MemberInfo[] memInfo = type.GetMember(value.ToString());
			if (memInfo != null && memInfo.Length > 0)
			{
				object[] attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
				if (attributes.GetLength(0) > 0)
				{
					return (T)attributes[0];
				}
			}
			return default(T);
		}

		private static Dictionary<Type, Dictionary<string, Enum>> typeIdentifiers = new Dictionary<Type, Dictionary<string, Enum>>();
		/// <summary>
		/// Built once per enum type and cached for the life of the app. Keys are lowercased so
		/// lookups ignore case, and the Identifier text replaces the member name as the key.
		/// </summary>
		private static Dictionary<string, Enum> GetOrAddTypeIdentifierDictionary(Type type)
		{
			Dictionary<string, Enum> dict;
			if (!typeIdentifiers.TryGetValue(type, out dict))
			{
				dict = new Dictionary<string, Enum>();
				MemberInfo[] members = type.GetMembers(BindingFlags.Static | BindingFlags.Public);
				for (int e = 0; e < members.Length; e++)
				{
					Enum eValue = ((FieldInfo)members[e]).GetValue(null) as Enum;
					// Replace the identifier if there was a custom setting
					object[] attributes = members[e].GetCustomAttributes(typeof(Identifier), false);
					Identifier attrib = null;
					if (attributes.Length > 0)
					{
						attrib = (Identifier)attributes[0];
					}

					if (attrib != null)
					{
						// Add throws if two members share a key after lowercasing; the type is
						// then never cached, so every later lookup throws again.
						dict.Add(attrib.identifier.ToLower(), eValue);
					}
					else
					{
						dict.Add(members[e].Name.ToLower(), eValue);
					}
				}
				typeIdentifiers.Add(type, dict);
			}
			return dict;
		}

		/// <summary>
		/// Takes a string and parses it into a given Enumeration value.
		/// This function also accounts for capitalization no matter the identifier name
		/// </summary>
		public static T ParseIdentifierEnum<T>(this string value) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}
			Type enumType = typeof(T);
			Dictionary<string, Enum> dict = GetOrAddTypeIdentifierDictionary(enumType);
			// An unknown label throws KeyNotFoundException here; use TryParseIdentifierEnum to get
			// false instead.
			return (T)Convert.ChangeType(dict[value.ToLower()], enumType);
		}

		public static bool TryParseIdentifierEnum<T>(this string value, out T enumValue) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}
			Type enumType = typeof(T);
			Dictionary<string, Enum> dict = GetOrAddTypeIdentifierDictionary(enumType);
			Enum lookup;
			if (dict.TryGetValue(value.ToLower(), out lookup))
			{
				enumValue = (T)Convert.ChangeType(lookup, enumType);
				return true;
			}
	
			enumValue = default(T);
			return false;
		}

		/// <summary>
		/// Takes a string raw data (ex. "Tutorial, Home") and tries to parse it into the raw enumeration type T input
		/// </summary>
		public static void TryParseStringToIdentifierCollection<T>(this string raw, out T[] parsedArray) where T : struct, IConvertible
		{
			string[] rawArray;
			// Input that is empty or only spaces gives an empty array.
			string strippedCommas = raw.Trim(' ');
			if (!string.IsNullOrEmpty(strippedCommas))
			{
				rawArray = strippedCommas.Split(',');
				parsedArray = new T[rawArray.Length];
				for (int r = 0; r < rawArray.Length; r++)
				{
					// A piece that fails to parse is left as default(T). Only spaces are trimmed,
					// so a tab next to a comma stays in the label.
					rawArray[r].Trim(' ').TryParseIdentifierEnum(out parsedArray[r]);
				}
			}
			else
			{
				parsedArray = new T[0];
			}
		}

		/// <summary>
		/// Gets the custom Identifier attribute's name on an enum, returns the enum's name if there is none
		/// </summary>
		public static string GetIdentifier(this Enum typeItem) { Identifier attrib = typeItem.GetAttribute<Identifier>(); return attrib == null ? typeItem.ToString() : attrib.identifier; }
	}

	public class Identifier : Attribute
	{
		public readonly string identifier;
		public Identifier(string identifier)
		{
			this.identifier = identifier;
		}
	}
}
