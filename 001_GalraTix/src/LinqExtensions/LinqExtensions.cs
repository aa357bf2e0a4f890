using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqExtensions
{
	/// <summary>
	/// This class provides extensions for safely calling Linq collection functions, a lot of linq functions will produce garbage
	/// This is meant for situations where performance is not a problem and code conciseness / relability / readability is preferred
	/// </summary>
    public static class LinqExtensions
    {
		/// <summary>
		/// Returns the element found with the given predicate, if it's empty it returns default  <br />
		/// Safe and lambda friendly version of Linq.Find, will not throw exceptions if it's empty <br /><br />
		/// 
		/// example: myEnumberable.FindSafe(x => x.name == "cool") returns first element of myEnumberable that is found where (x) name is "cool".
		/// </summary>
		public static T FindSafe<T>(this IEnumerable<T> list, Func<T, bool> predicate)
		{
			// A null list throws from the foreach; only an empty one is handled. A match equal to
			// default(T) cannot be told apart from no match.
			foreach (T each in list)
			{
				if (predicate(each))
				{
					return each;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Returns true if it finds the given element predicate, if it's empty it returns false <br />
		/// Safe and lambda friendly version of Linq.Any, will not throw exceptions if it's empty <br /><br />
		/// 
		/// example: myEnumberable.AnyeSafe(x => x.name == "cool") returns true if any element of myEnumberable has name of cool
		/// </summary>
		public static bool AnySafe<T>(this IEnumerable<T> list, Func<T, bool> predicate)
		{
			foreach (T each in list)
			{
				if (predicate(each))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if this enumerable contains > 0 elements, if it's empty it returns false <br />
		/// Safe version of Linq.Any, will not throw exceptions if it's empty <br /><br />
		/// 
		/// </summary>
		public static bool AnySafe<T>(this IEnumerable<T> list)
		{
			// Count() walks the whole sequence unless it is a collection, where it reads the
			// stored count.
			return list.Count() > 0;
		}

		/// <summary>
		/// Safe and lambda friendly version of Linq.Count, will not throw exceptions if it's empty <br /><br />
		/// 
		/// example: myEnumberable.CountSafe(x => x.name == "cool") returns the amount of elements of myEnumberable.CountSafe with name "cool"
		/// </summary>
		public static int CountSafe<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			int count = 0;
			foreach (T each in enumerable)
			{
				if (predicate(each))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Equivalent and safe version of Linq.ToArray() <br /><br />
		/// 
		/// returns an array type.
		/// </summary>
		public static T[] ToArraySafe<T>(this IEnumerable<T> enumerable)
		{
			// The sequence is enumerated twice, once for Count() and once to copy, so it must
			// yield the same items both times: more items throw IndexOutOfRangeException, fewer
			// leave default(T) at the end.
			T[] array = new T[enumerable.Count()];
			int index = 0;
			foreach (T each in enumerable)
			{
				array[index++] = each;
			}
			return array;
		}

		/// <summary>
		/// Equivalent and safe version of Linq.ToList() <br /><br />
		/// 
		/// returns a List type.
		/// </summary>
		public static List<T> ToListSafe<T>(this IEnumerable<T> enumerable)
		{
			return new List<T>(enumerable);
		}

		/// <summary>
		/// Equivalent and safe version of Linq.Except <br /><br />
		/// 
		/// returns the difference between two IEnumerables (whatever is in the first one and not in the second one).
		/// </summary>
		/// <typeparam name="T">Any type of object that is being compared</typeparam>
		/// <param name="enumerable">The initial element received with the data (left)</param>
		/// <param name="comparison">Everything is takes away from (right)</param>
		public static IEnumerable<T> ExceptSafe<T>(this IEnumerable<T> enumerable, IEnumerable<T> comparison)
		{
			// Deferred: nothing runs until enumerated, and both sequences are read again on every
			// enumeration. Duplicates on the left side are kept, unlike Linq.Except, and each
			// element costs one Contains scan.
			foreach (var element in enumerable)
			{
				if (!comparison.Contains(element))
				{
					yield return element;
				}
			}
		}

		/// <summary>
		/// Equivalent and safe version of Linq.Except.ToListSafe() <br /><br />
		/// 
		/// returns the difference between two IEnumerables in a List<T> form (whatever is in the first one and not in the second one).
		/// </summary>
		/// <typeparam name="T">Any type of object that is being compared</typeparam>
		/// <param name="enumerable">The initial element received with the data (left)</param>
		/// <param name="comparison">Everything is takes away from (right)</param>
		public static List<T> ExceptSafeList<T>(this IEnumerable<T> enumerable, IEnumerable<T> comparison)
		{
			List<T> difference = new List<T>();
			// Runs at once and keeps duplicates from the left. When both arguments are List<T>,
			// the List overload below is chosen instead and removes duplicates.
			foreach (var element in enumerable)
			{
				if (!comparison.Contains(element))
				{
					difference.Add(element);
				}
			}
			return difference;
		}

		/// <summary>
		/// Equivalent and safe version of Linq.Select<typeparamref name="T"/><br /><br />
		/// 
		/// Projects the data from one type onto another and returns it as an IEnumerable<typeparamref name="T"/>
		/// </summary>
		/// <typeparam name="T">Incoming type</typeparam>
		/// <typeparam name="T2">Type we're projecting onto</typeparam>
		/// <param name="enumerable">Incoming IEnumeratble to project onto another type</param>
		/// <param name="predicate">The way we'd like to project our data</param>
		public static IEnumerable<T2> SelectSafe<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> predicate)
		{
			foreach (var element in enumerable)
			{
				// Deferred: predicate runs again each time the result is enumerated.
				yield return predicate(element);
			}
		}

		/// <summary>
		/// Equivalent and safe version of Linq.Select.ToListSafe()<typeparamref name="T"/><br /><br />
		/// 
		/// Projects the data from one type onto another and returns it as a List<typeparamref name="T"/>
		/// </summary>
		/// <typeparam name="T">Incoming type</typeparam>
		/// <typeparam name="T2">Type we're projecting onto</typeparam>
		/// <param name="enumerable">Incoming IEnumeratble to project onto another type</param>
		/// <param name="predicate">The way we'd like to project our data</param>
		public static List<T2> SelectSafeList<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> predicate)
		{
			List<T2> difference = new List<T2>();
			foreach (var element in enumerable)
			{
				difference.Add(predicate(element));
			}
			return difference;
		}

		/// <summary>
		/// Equivalent and safe version of Linq.Select.ToArray()<typeparamref name="T"/><br /><br />
		/// 
		/// Projects the data from one type onto another and returns it as an Array T2[]
		/// </summary>
		/// <typeparam name="T">Incoming type</typeparam>
		/// <typeparam name="T2">Type we're projecting onto</typeparam>
		/// <param name="enumerable">Incoming IEnumeratble to project onto another type</param>
		/// <param name="predicate">The way we'd like to project our data</param>
		public static T2[] SelectSafeArray<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> predicate)
		{
			// Same double enumeration as ToArraySafe.
			T2[] array = new T2[enumerable.Count()];
			int index = 0;
			foreach (T each in enumerable)
			{
				array[index++] = predicate(each);
			}
			return array;
		}

		/// <summary>
		/// Provides an extension that allows us to re-shuffle a list into a random permutation
		/// 
		/// WARNING: This function is NOT thread safe do not call it from Job System, and even then the distribution is dependant
        /// on the systems random number generator AND the random() call count. For example, positions 2 & 62 from an array of 64 entries (0 indexed)
        /// have a slightly improved chance of being swapped twice, because we don't have large enough of a number space to evenly generate randoms.
        /// 
        /// to mitigate this issue, feel free to use a hardware seeded random and then call Next(64) in a loop to retrieve another seed.
		/// 
		/// Using System.Random:
		/// using System;
		/// 
		/// Add usings linq extensions like this:
		/// using LinqExtensions;
        /// 
        /// Example usage:
        /// List<int> infos = new List<int>();
        /// infos.Shuffle();
		/// </summary>
		public static void Shuffle<T>(this List<T> list)
		{
			// A fresh System.Random per call. On Mono it is seeded from the clock, so calls close
			// together can shuffle the same way; pass a shared rng to avoid that or to repeat an
			// order.
			Shuffle(list, new System.Random());
		}
		public static void Shuffle<T>(this List<T> list, System.Random rng)
		{
			if (rng == null)
			{
				throw new ArgumentNullException(nameof(rng));
			}
			ShuffleIterator(list, rng);
		}

		/// <summary>
		/// The actual implementation shuffles the list in-place
		/// </summary>
		private static void ShuffleIterator<T>(this List<T> list, System.Random rng)
		{
			// Fisher-Yates: Next's upper bound is exclusive, so swapIndex is in [i, Count - 1] and
			// an item may stay put. For 3 items there are 3 * 2 * 1 = 6 equally likely paths, one
			// per ordering. Empty and single-item lists are left as they are.
			for (int i = 0; i < list.Count; i++)
			{
				int swapIndex = rng.Next(i, list.Count); // find an element
				T swappedValue = list[swapIndex]; // keep track of currently array[i]'s value
				list[swapIndex] = list[i]; // swap
				list[i] = swappedValue; // set i-th value
			}
		}

		/// <summary>
        /// Allows us to re-shuffle an array into a random permutation in-place
        /// NOT THREAD SAFE: this function is NOT thread safe do not call it from Job System, and even then the distribution is dependant
        /// on the systems random number generator AND the random() call count. For example, positions 2 & 62 from an array of 64 entries (0 indexed)
        /// have a slightly improved chance of being swapped twice, because we don't have large enough of a number space to evenly generate randoms.
        /// 
        /// to mitigate this issue, feel free to use a hardware seeded random and then call Next(64) in a loop to retrieve another seed.
		/// 
		/// Add usings linq extensions like this:
		/// using LinqExtensions;
        /// 
        /// Example usage:
		/// 
		/// float[] exampleArray = TextColors;
		/// exampleArray.Shuffle();
		/// 
		/// float me = exampleArray[0];  <--- TextColors[0] could now be any one of the TextColors[0,1,2,3,4,5,6] where any value appeared once inbetweenisch 0 -> 6
        /// </summary>
        public static void Shuffle<T>(this T[] array)
		{
			Shuffle(array, new System.Random());
		}
		public static void Shuffle<T>(this T[] array, System.Random rng)
		{
			if (rng == null)
			{
				throw new ArgumentNullException(nameof(rng));
			}
			ShuffleIterator(array, rng);
		}

		/// <summary>
		/// The actual implementation shuffles an array
		/// </summary>
		private static void ShuffleIterator<T>(this T[] array, System.Random rng)
		{
			// Same in-place swap as the list version; Count() on an array reads its Length.
			for (int i = 0; i < array.Count(); i++)
			{
				int swapIndex = rng.Next(i, array.Count()); // find an element
				T swappedValue = array[swapIndex]; // keep track of currently array[i]'s value
				array[swapIndex] = array[i]; // swap
				array[i] = swappedValue; // set i-th value
			}
		}

		/// <summary>
        /// Allows us to re-shuffle a list into a random permutation
        /// 
        /// WARNING: This function is NOT thread safe do not call it from Job System, and even then the distribution is dependant
        /// on the systems random number generator AND the random() call count. For example, positions 2 & 62 from an array of 64 entries (0 indexed)
        /// have a slightly improved chance of being swapped twice, because we don't have large enough of a number space to evenly generate randoms.
        /// 
        /// to mitigate this issue, feel free to use a hardware seeded random and then call Next(64) in a loop to retrieve another seed.
		/// 
		/// Using System.Random:
		/// using System;
		/// 
		/// Add usings linq extensions like this:
		/// using LinqExtensions;
        /// 
        /// Example usage:
        /// infos.ShuffleList().
		/// </summary>
		public static List<T> ShuffleList<T>(this IEnumerable<T> enumerable)
		{
			return ShuffleList(enumerable, new System.Random());
		}
		public static List<T> ShuffleList<T>(this IEnumerable<T> enumerable, System.Random rng)
		{
			if (rng == null)
			{
				throw new ArgumentNullException(nameof(rng));
			}
			return ShuffleIteratorList(enumerable, rng);
		}

		/// <summary>
		/// The actual implementation creates a copy of the list and returns it shuffled
		/// </summary>
		private static List<T> ShuffleIteratorList<T>(this IEnumerable<T> enumerable, System.Random rng)
		{
			// Works on a copy, so the source is never reordered.
			List<T> list = enumerable.ToListSafe();
			for (int i = 0; i < list.Count; i++)
			{
				int swapIndex = rng.Next(i, list.Count); // find an element
				T swappedValue = list[swapIndex]; // keep track of currently array[i]'s value
				list[swapIndex] = list[i]; // swap
				list[i] = swappedValue; // set i-th value
			}
			return list;
		}

		/// <summary>
        /// Allows us to re-shuffle a list into a random permutation
        /// 
        /// WARNING: This function is NOT thread safe do not call it from Job System, and even then the distribution is dependant
        /// on the systems random number generator AND the random() call count. For example, positions 2 & 62 from an array of 64 entries (0 indexed)
        /// have a slightly improved chance of being swapped twice, because we don't have large enough of a number space to evenly generate randoms.
        /// 
        /// to mitigate this issue, feel free to use a hardware seeded random and then call Next(64) in a loop to retrieve another seed.
		/// 
		/// Using System.Random:
		/// using System;
		/// 
		/// Add usings linq extensions like this:
		/// using LinqExtensions;
        /// 
        /// Example usage:
        /// infos.ShuffleArray().
		/// </summary>
		public static T[] ShuffleArray<T>(this IEnumerable<T> enumerable)
		{
			return ShuffleArray(enumerable, new System.Random());
		}
		public static T[] ShuffleArray<T>(this IEnumerable<T> enumerable, System.Random rng)
		{
			if (rng == null)
			{
				throw new ArgumentNullException(nameof(rng));
			}
			return ShuffleIteratorArray(enumerable, rng);
		}

		/// <summary>
		/// The actual implementation creates a copy of the collection and returns it shuffled
		/// </summary>
		private static T[] ShuffleIteratorArray<T>(this IEnumerable<T> enumerable, System.Random rng)
		{
			// Copies first, so the source is never reordered, even when it is itself an array.
			T[] shuffled = enumerable.ToArraySafe();
			for (int i = 0; i < shuffled.Count(); i++)
			{
				int swapIndex = rng.Next(i, shuffled.Count()); // find an element
				T swappedValue = shuffled[swapIndex]; // keep track of currently array[i]'s value
				shuffled[swapIndex] = shuffled[i]; // swap
				shuffled[i] = swappedValue; // set i-th value
			}
			return shuffled;
		}

		/// <summary>
		/// Safe version of IEnumerable.Where
		/// </summary>
		public static IEnumerable<T> WhereSafe<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			// Deferred: the predicate runs again on each enumeration.
			foreach (T each in enumerable)
			{
				if (predicate(each))
				{
					yield return each;
				}
			}
		}

		/// <summary>
		/// Safe version of IEnumerable.Where.ToListSafe()
		/// </summary>
		public static List<T> WhereSafeList<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			List<T> list = new List<T>();
			foreach (T each in enumerable)
			{
				if (predicate(each))
				{
					list.Add(each);
				}
			}
			return list;
		}

		/// <summary>
		/// Safe (and efficient but) version of IEnumerable.DistinctSafe()
		/// 
        /// NOTE: DistinctSafe will not sort the contents but return it in the same order as it was placed
		/// </summary>
		public static IEnumerable<T> DistinctSafe<T>(this T[] enumerable)
		{
			// We're using this method to prevent GC allocations and improve
			// performance, Distinct has to run through all the data twice
			// so it results in higher order
			for (int i = 0; i < enumerable.Length; i++)
			{
				// An item is kept only if no equal item comes after it, so the last copy of each
				// value survives. Example: [A, B, A] yields [B, A]. This makes O(n^2) Equals
				// calls, and a null element throws NullReferenceException.
				bool found = false;
				for (int j = i + 1; j < enumerable.Length; j++) // Skip i+=1 (since we've already checked i =[0,Length] 
				{
					if (enumerable[i].Equals(enumerable[j]))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					yield return enumerable[i];
				}
			}
		}

		/// <summary>
		/// Safe (and efficient but) version of IEnumerable.DistinctSafe()
		/// 
        /// NOTE: DistinctSafe will not sort the contents but return it in the same order as it was placed
		/// </summary>
		public static IEnumerable<T> DistinctSafe<T>(this List<T> enumerable)
		{
			// We're using this method to prevent GC allocations and improve
			// performance, Distinct has to run through all the data twice
			// so it results in higher order
			for (int i = 0; i < enumerable.Count; i++)
			{
				// Same rule as the array version: last copy kept, [A, B, A] yields [B, A]. The
				// list is read lazily, so changes made before enumeration finishes are seen.
				bool found = false;
				for (int j = i + 1; j < enumerable.Count; j++) // Skip i+=1 (since we've already checked i =[0,Length] 
				{
					if (enumerable[i].Equals(enumerable[j]))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					yield return enumerable[i];
				}
			}
		}

		/// <summary>
		/// Safe (and efficient but) version of IEnumerable.Distict.ToListSafe()
		/// </summary>
		public static List<T> DistinctSafeList<T>(this T[] enumerable)
		{
			// Runs at once with the same rule: the last copy of each value is kept.
			List<T> difference = new List<T>();
			// We're using this method to prevent GC allocations and improve
			// performance, Distinct has to run through all the data twice
			// so it results in higher order
			for (int i = 0; i < enumerable.Length; i++)
			{
				bool found = false;
				for (int j = i + 1; j < enumerable.Length; j++) // Skip i+=1 (since we've already checked i =[0,Length] 
				{
					if (enumerable[i].Equals(enumerable[j]))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					difference.Add(enumerable[i]);
				}
			}
			return difference;
		}

		/// <summary>
		/// Safe (and efficient but) version of IEnumerable.Distict.ToListSafe()
		/// </summary>
		public static List<T> DistinctSafeList<T>(this List<T> enumerable)
		{
			// Same as above: the last copy of each value is kept, in that order.
			List<T> difference = new List<T>();
			// We're using this method to prevent GC allocations and improve
			// performance, Distinct has to run through all the data twice
			// so it results in higher order
			for (int i = 0; i < enumerable.Count; i++)
			{
				bool found = false;
				for (int j = i + 1; j < enumerable.Count; j++) // Skip i+=1 (since we've already checked i =[0,Length] 
				{
					if (enumerable[i].Equals(enumerable[j]))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					difference.Add(enumerable[i]);
				}
			}
			return difference;
		}

		/// <summary>
		/// Equivalent and safe and efficient (UNSORTED) version of Linq.Except <br /><br />
		/// 
		/// returns the difference between two IEnumerables (whatever is in the first one and not in the second one).
		/// </summary>
		/// <typeparam name="T">Any type of object that is being compared</typeparam>
		/// <param name="enumerable">The initial element received with the data (left)</param>
		/// <param name="other">The data you'd like to compare to (remove those elements from)</param>
		public static List<T> ExceptSafeList<T>(this List<T> enumerable, List<T> other)
		{
			List<T> difference = new List<T>();
			// Duplicates in the left list are dropped first, keeping last copies. Example: [1, 2,
			// 1, 3] minus [3] gives [2, 1].
			IEnumerable<T> distinct = enumerable.DistinctSafe();
			foreach (T element in distinct)
			{
				if (!other.Contains(element))
				{
					difference.Add(element);
				}
			}
			return difference;
		}

		/// <summary>
		/// Equivalent and safe and efficient (UNSORTED) version of Linq.Intersect <br /><br />
		/// 
		/// returns the intersection between two IEnumerables (whatever was found in both collections as well).
		/// </summary>
		/// <typeparam name="T">Any type of object that is being compared</typeparam>
		/// <param name="enumerable">The initial element received with the data (left)</param>
		/// <param name="other">The data you'd like to compare to</param>
		public static List<T> IntersectSafeList<T>(this List<T> enumerable, List<T> other)
		{
			List<T> difference = new List<T>();
			// An element is added at most once, on its first equal item in other. Example:
			// [1, 2] with [1, 1] gives [1]. A null element in the left list throws.
			foreach (T element in enumerable)
			{
				foreach (T otherElement in other)
				{
					if (element.Equals(otherElement))
					{
						difference.Add(element);
						break;
					}
				}
			}
			return difference;
		}
    }
}
