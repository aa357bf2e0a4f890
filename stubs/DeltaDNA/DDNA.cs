// Stand-in for the deltaDNA analytics SDK (DeltaDNA): events are built and checked as the SDK would
// before sending them, then dropped; nothing is recorded outside the process. The tree's own
// DeltaDNA.PlayerProfileManager.cs closes the Product<T> and Transaction<T> generics below.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
	public class DDNA
	{
		public static DDNA Instance { get; } = new DDNA();

		/// <summary>The id the SDK reports events under, made up once per run.</summary>
		public string UserID { get; } = Guid.NewGuid().ToString("N");

		/// <summary>
		/// Takes an event to send. The event must have a name; nothing is sent from this build.
		/// </summary>
		public void RecordEvent<T>(GameEvent<T> gameEvent) where T : GameEvent<T>
		{
			if (gameEvent == null || string.IsNullOrEmpty(gameEvent.Name))
			{
				Debug.LogWarning("DDNA: an event without a name is not recorded");
			}
		}
	}

	/// <summary>
	/// A named event with its parameters.
	/// </summary>
	public class GameEvent<T> where T : GameEvent<T>
	{
		public string Name { get; }
		protected readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public GameEvent(string name)
		{
			Name = name;
		}

		public T AddParam(string key, object value)
		{
			parameters[key] = value;
			return (T)this;
		}
	}

	public class GameEvent : GameEvent<GameEvent>
	{
		public GameEvent(string name) : base(name)
		{
		}
	}

	/// <summary>
	/// A trade: what the player received and what they gave for it.
	/// </summary>
	public class Transaction<T> : GameEvent<T> where T : Transaction<T>
	{
		public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base("transaction")
		{
			AddParam("transactionName", name);
			AddParam("transactionType", type);
			AddParam("productsReceived", productsReceived);
			AddParam("productsSpent", productsSpent);
		}
	}

	/// <summary>
	/// A bundle of items and virtual currencies, as a transaction side.
	/// </summary>
	public class Product<T> where T : Product<T>
	{
		private readonly List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
		private readonly List<Dictionary<string, object>> virtualCurrencies = new List<Dictionary<string, object>>();

		public T AddItem(string name, string type, int amount)
		{
			items.Add(new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } });
			return (T)this;
		}

		public T AddVirtualCurrency(string name, string type, long amount)
		{
			virtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } });
			return (T)this;
		}
	}
}
