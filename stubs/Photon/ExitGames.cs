// Stand-in for Photon's client library (ExitGames.Client.Photon): the property table and log levels the game uses.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// Photon's property table: a dictionary whose indexer reads null for a missing key.
	/// </summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}

	public enum DebugLevel : byte
	{
		OFF = 0,
		ERROR = 1,
		WARNING = 2,
		INFO = 3,
		ALL = 5
	}
}
