using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IdentifierExtensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shared classes most of the game rests on: singletons, event variables, the seeded randomizers and enum identifiers.</summary>
	public class SharedTests
	{
		public class ProbeSingleton : Singleton<ProbeSingleton> { }

		[Fact]
		public void SingletonFindsThePlacedObjectOrCreatesOneThatOutlivesSceneLoads()
		{
			EngineLoop.Reset();
			Assert.False(Singleton<ProbeSingleton>.Exists);

			ProbeSingleton placed = new GameObject("placed").AddComponent<ProbeSingleton>();
			Assert.Same(placed, Singleton<ProbeSingleton>.Instance);
			UnityEngine.Object.Destroy(placed.gameObject);
			EngineLoop.Step();
			Assert.False(Singleton<ProbeSingleton>.Exists);

			Singleton<ProbeSingleton>.Init();
			ProbeSingleton created = Singleton<ProbeSingleton>.Instance;
			UnityEngine.SceneManagement.SceneManager.LoadScene("AnyScene");
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.True(Singleton<ProbeSingleton>.Exists);
			Assert.Same(created, Singleton<ProbeSingleton>.Instance);
			EngineLoop.Reset();
		}

		[Fact]
		public void EventVariableRaisesOnlyOnChangeUnlessToldToRaiseOnEverySet()
		{
			List<(int oldValue, int newValue)> raised = new List<(int, int)>();
			EventVariable<object, int> onChange = new EventVariable<object, int>(this, 5);
			onChange.onValueChange += (source, oldValue, newValue) => raised.Add((oldValue, newValue));
			onChange.value = 5;
			onChange.value = 7;
			onChange.value = 7;
			Assert.Equal(new[] { (5, 7) }, raised);

			raised.Clear();
			EventVariable<object, int> everySet = new EventVariable<object, int>(this, 5, true);
			everySet.onValueChange += (source, oldValue, newValue) => raised.Add((oldValue, newValue));
			everySet.value = 5;
			everySet.value = 5;
			Assert.Equal(new[] { (5, 5), (5, 5) }, raised);

			// A view that subscribes through onValueChangeImmediate is shown the current value at once
			// and is unsubscribed through either event.
			raised.Clear();
			EventVariable<object, int>.EventDelegate view = (source, oldValue, newValue) => raised.Add((oldValue, newValue));
			onChange.onValueChangeImmediate += view;
			onChange.onValueChange -= view;
			onChange.value = 9;
			Assert.Equal(new[] { (0, 7), (7, 9) }, raised);
		}

		[Fact]
		public void WeightedRandomizersNeverPickAZeroWeightAndFollowTheWeightsOfASeededRun()
		{
			BPRandom.Create(1234);
			WeightedDoubleRandomizer<string> doubles = new WeightedDoubleRandomizer<string>();
			doubles.AddElement("never", 0.0);
			doubles.AddElement("rare", 1.0);
			doubles.AddElement("often", 3.0);
			Assert.Equal(2, doubles.GetElementCount());
			List<string> doublePicks = Enumerable.Range(0, 4000).Select(i => doubles.GetRandomElement(true)).ToList();
			Assert.DoesNotContain("never", doublePicks);
			Assert.InRange(doublePicks.Count(p => p == "often") / 4000.0, 0.72, 0.78);

			WeightedIntRandomizer<string> ints = new WeightedIntRandomizer<string>();
			ints.AddElement("never", 0);
			ints.AddElement("rare", 1);
			ints.AddElement("often", 3);
			List<string> intPicks = Enumerable.Range(0, 4000).Select(i => ints.GetRandomElement(true)).ToList();
			Assert.DoesNotContain("never", intPicks);
			Assert.InRange(intPicks.Count(p => p == "often") / 4000.0, 0.72, 0.78);

			// The same seed replays the same picks, so every client of a match picks alike.
			BPRandom.Create(1234);
			Assert.Equal(doublePicks.Take(50), Enumerable.Range(0, 50).Select(i => doubles.GetRandomElement(true)));
		}

		[Fact]
		public void IdentifierTextOfEveryEnumMemberParsesBackToThatMember()
		{
			// One lookup table per enum: two members with the same text (ignoring case) would make every
			// lookup of that enum throw, and a table built out of order would map texts to wrong members.
			MethodInfo tryParse = typeof(EnumExtensions).GetMethod(nameof(EnumExtensions.TryParseIdentifierEnum));
			IEnumerable<Type> identifierEnums = typeof(SettingsIdentifier).Assembly.GetTypes()
				.Where(t => t.IsEnum && t.GetFields(BindingFlags.Public | BindingFlags.Static).Any(f => f.IsDefined(typeof(Identifier), false))).ToList();
			Assert.Contains(typeof(SettingsIdentifier), identifierEnums);
			foreach (Type enumType in identifierEnums)
			{
				foreach (Enum member in Enum.GetValues(enumType))
				{
					object[] args = { member.GetIdentifier().ToUpperInvariant(), null };
					Assert.True((bool)tryParse.MakeGenericMethod(enumType).Invoke(null, args), enumType.Name + "." + member);
					Assert.Equal(member, args[1]);
				}
			}

			Assert.Equal(SettingsIdentifier.NICK_LENGTH_MINIMUM, "nick length minimum".ParseIdentifierEnum<SettingsIdentifier>());
			Assert.Equal(StrongboxRewardsIdentifier.None, "None".ParseIdentifierEnum<StrongboxRewardsIdentifier>());
			Assert.Equal(StrongboxRewardsIdentifier.Gacha14, "Gacha-14".ParseIdentifierEnum<StrongboxRewardsIdentifier>());
			Assert.False("No Such Setting".TryParseIdentifierEnum(out SettingsIdentifier _));
			Assert.Throws<KeyNotFoundException>(() => "No Such Setting".ParseIdentifierEnum<SettingsIdentifier>());
		}
	}
}
