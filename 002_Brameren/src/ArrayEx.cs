/*
 * Array and list helpers that work without LINQ: growing and shrinking arrays, searching, mapping,
 * filtering, summing, picking extreme or random elements, and joining to strings. The resizing
 * methods return a new array through Array.Resize, so callers must store the return value. The
 * list-walking methods index by position and give back sentinel values or defaults on empty input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Debug = Brameren.Debug;

public static class ArrayEx
{
	/// <summary>
	/// Every call for a given T returns the same cached zero-length array, so nothing new is
	/// allocated.
	/// </summary>
	public static T[] GetEmptyArray<T>()
	{
		return EmptyArrayOwner<T>.EmptyArray;
	}
	
	public static T[] Add<T>(this T[] a, T v)
	{
		// Array.Resize allocates a larger copy, but the caller's reference still points at the old
		// array, so the return value must be kept.
		Array.Resize(ref a, a.Length+1);
		a[a.Length-1]=v;
		return a;
	}
	
	public static T[] AddAll<T>(this T[] a, T[] v)
	{
		int l=a.Length;
		Array.Resize(ref a, l+v.Length);
		for (int i=0; i<v.Length; ++i)
		{
			a[l+i]=v[i];
		}
		return a;
	}

	/// <summary>
	/// idx may run from 0 to a.Length inclusive, where a.Length appends. The result is always a
	/// fresh array one longer than a.
	/// </summary>
	public static T[] Insert<T>(T[] a, int idx, T v)
	{
		var t=new T[a.Length+1];
		Array.Copy(a, 0, t, 0, idx);
		t[idx]=v;
		Array.Copy(a, idx, t, idx+1, a.Length-idx);
		return t;
	}
	
	/// <summary>
	/// Only the first element equal to v is removed; if none matches, a is returned unchanged.
	/// </summary>
	public static T[] Remove<T>(T[] a, T v)
	{
		int i=Array.IndexOf(a, v);
		if (i>=0)
		{
			a=RemoveAt(a, i);
		}
		return a;
	}
	
	public static T[] RemoveAt<T>(T[] a, int idx)
	{
		if (idx!=a.Length-1)
		{
			// The shift happens inside the array passed in before Resize copies it, so that array
			// is left shifted with its last element repeated.
			Array.Copy(a, idx+1, a, idx, a.Length-idx-1);
		}
		Array.Resize(ref a, a.Length-1);
		return a;
	}
	
	public static T[] RemoveLastSwap<T>(T[] a, T v)
	{
		int i=Array.IndexOf(a, v);
		if (i>=0)
		{
			a=RemoveAtLastSwap(a, i);
		}
		return a;
	}
	
	/// <summary>
	/// Order is not kept, because the last element moves into idx. Example: [A,B,C,D] with idx 1
	/// gives [A,D,C]. An empty array throws on the index.
	/// </summary>
	public static T[] RemoveAtLastSwap<T>(T[] a, int idx)
	{
		a[idx]=a[a.Length-1];
		Array.Resize(ref a, a.Length-1);
		return a;
	}

	public static void Swap<T>(T[] a, int idx0, int idx1)
	{
		T t=a[idx0];
		a[idx0]=a[idx1];
		a[idx1]=t;
	}
	
	//
	// run a delegate on array elements
	//

	public static void Each<T>(this IList<T> array, Action<T> action)
	{
		// Count is read once, so items the action appends are not visited.
		int l=array.Count;
		for (int i=0; i<l; ++i)
		{
			action(array[i]);
		}
	}

	public static bool ForAll<T>(this IList<T> array, Predicate<T> predicate)
	{
		int l=array.Count;
		for (int i=0; i<l; ++i)
		{
			if (!predicate(array[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	public static bool ForAny<T>(this IList<T> array, Predicate<T> predicate)
	{
		int l=array.Count;
		for (int i=0; i<l; ++i)
		{
			if (predicate(array[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static bool Exists<T>(this T[] array, Predicate<T> predicate)
	{
		int l=array.Length;
		for (int i=0; i<l; ++i)
		{
			if (predicate(array[i]))
			{
				return true;
			}
		}
		return false;
	}
	
	//
	// concat array to string
	//

	public static string JoinStrings<T>(this T[] array, string separator)
	{
		StringBuilder sb=new StringBuilder();
		for (int i=0; i<array.Length; ++i)
		{
			if (i>0)
			{
				sb.Append(separator);
			}
			// Null elements print as "<null>" instead of throwing.
			sb.Append(array[i]==null ? "<null>" : array[i].ToString());
		}
		return sb.ToString();
	}

	public static string JoinStrings<T>(this T[] array, Func<T, string> converter, string separator)
	{
		StringBuilder sb=new StringBuilder();
		for (int i=0; i<array.Length; ++i)
		{
			if (i>0)
			{
				sb.Append(separator);
			}
			sb.Append(array[i]==null ? "<null>" : converter(array[i]));
		}
		return sb.ToString();
	}

	public static string JoinStrings(this System.Collections.IEnumerable list, string separator)
	{
		StringBuilder sb=new StringBuilder();
		bool first=true;
		foreach (var s in list)
		{
			if (first)
			{
				first=false;
			}
			else
			{
				sb.Append(separator);
			}
			// Unlike the array overloads, this one throws NullReferenceException on a null
			// element.
			sb.Append(s.ToString());
		}
		return sb.ToString();
	}
	
	//
	// get a random element
	//

	public static T RandomElement<T>(this T[] array)
	{
		// Random.Range with int arguments excludes the upper bound, giving indices 0 to Length-1;
		// an empty array throws.
		return array[UnityEngine.Random.Range(0, array.Length)];
	}
	
	public static T RandomElement<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	
	//
	// get element with minimal and maximal value
	//

	public static T WithMin<T>(this IList<T> array, Func<T, IComparable> quantityFunc)
	{
		return WithMin(array, 0, array.Count, quantityFunc);
	}
	
	public static T WithMax<T>(this IList<T> array, Func<T, IComparable> quantityFunc)
	{
		return WithMax(array, 0, array.Count, quantityFunc);
	}
	
	public static T WithMin<T>(this IList<T> array, int start, int length, Func<T, IComparable> quantityFunc)
	{
		IComparable iMin = null;
		T tMin=default(T);
		// The range is clipped to the list: end never passes Count, and a negative start becomes
		// 0. An empty range returns default(T).
		int end=Mathf.Min(start+length, array.Count);
		start=Mathf.Max(0, start);
		for (int i=start; i<end; ++i)
		{
			IComparable ic=quantityFunc(array[i]);
			// Using <= sends ties to the later element. Example: quantities [3,1,1] return the
			// element at index 2. The >= in WithMax likewise picks the last maximum.
			if (iMin==null || ic.CompareTo(iMin)<=0)
			{
				iMin=ic;
				tMin=array[i];
			}
		}
		return tMin;
	}

	public static T WithMax<T>(this IList<T> array, int start, int length, Func<T, IComparable> quantityFunc)
	{
		IComparable iMax = null;
		T tMax=default(T);
		int end=Mathf.Min(start+length, array.Count);
		start=Mathf.Max(0, start);
		for (int i=start; i<end; ++i)
		{
			IComparable ic=quantityFunc(array[i]);
			if (iMax==null || ic.CompareTo(iMax)>=0)
			{
				iMax=ic;
				tMax=array[i];
			}
		}
		return tMax;
	}
	
	//
	// quantity
	//
	
	public static float Min<T>(this IList<T> array, Func<T, float> quantityFunc)
	{
		// On an empty list this overload returns positive infinity and the int overload returns
		// Int32.MaxValue; the Max overloads return their negative counterparts. All four return
		// the quantity, not the element.
		float qMin = Mathf.Infinity;
		int c=array.Count;
		for (int i=0; i<c; ++i)
		{
			float q=quantityFunc(array[i]);
			if (q <= qMin)
			{
				qMin = q;
			}
		}
		return qMin;
	}

	public static int Min<T>(this IList<T> array, Func<T, int> quantityFunc)
	{
		int qMin = Int32.MaxValue;
		int c=array.Count;
		for (int i=0; i<c; ++i)
		{
			int q=quantityFunc(array[i]);
			if (q <= qMin)
			{
				qMin = q;
			}
		}
		return qMin;
	}

	public static float Max<T>(this IList<T> array, Func<T, float> quantityFunc)
	{
		float qMax = Mathf.NegativeInfinity;
		int c=array.Count;
		for (int i=0; i<c; ++i)
		{
			float q=quantityFunc(array[i]);
			if (q >= qMax)
			{
				qMax = q;
			}
		}
		return qMax;
	}

	public static int Max<T>(this IList<T> array, Func<T, int> quantityFunc)
	{
		int qMax = Int32.MinValue;
		int c=array.Count;
		for (int i=0; i<c; ++i)
		{
			int q=quantityFunc(array[i]);
			if (q >= qMax)
			{
				qMax = q;
			}
		}
		return qMax;
	}
	
	//
	// find an matching element
	//
	
	public static T Find<T>(this IList<T> array, Predicate<T> condition) where T:class
	{
		// Returns null when nothing matches, by passing null as the default.
		return Find(array, null, condition);
	}
	
	//
	// IndexOf returns the index of the matching element
	//
	
	public static bool Contains<T>(this IList<T> array, T item)
	{
		return array.IndexOf(item)>=0;
	}
	
	public static int IndexOf<T>(this IList<T> array, T item)
	{
		for (int i=0; i<array.Count; ++i)
		{
			// Equals is called on the element, so a null element in a reference-type list throws
			// NullReferenceException.
			if (array[i].Equals(item))
			{
				return i;
			}
		}
		return -1;
	}

	public static int IndexOf<T>(this IList<T> array, Predicate<T> predicate)
	{
		for (int i=0; i<array.Count; ++i)
		{
			if (predicate(array[i]))
			{
				return i;
			}
		}
		return -1;
	}
	
	public static T Find<T>(this IList<T> array, T deflt, Predicate<T> condition)
	{
		for (int i=0; i<array.Count; ++i)
		{
			T o=array[i];
			if (condition(o))
			{
				return o;
			}
		}
		
		return deflt;
	}

	public static T Find<T,C>(this IList<T> array, C context, T deflt, Func<T,C,bool> condition)
	{
		for (int i=0; i<array.Count; ++i)
		{
			T o=array[i];
			if (condition(o, context))
			{
				return o;
			}
		}
		return deflt;
	}

	public static T Find<T,C>(this IList<T> array, C context, Func<T,C,bool> condition) where T:class
	{
		return Find(array, context, null, condition);
	}

	//
	// LINQ-less Select (functional map)
	//
	
	public static T2[] Map<T,T2>(this IList<T> array, Func<T,T2> converter)
	{
		T2[] arrayNew=new T2[array.Count];
		for (int i=0; i<array.Count; ++i)
		{
			arrayNew[i]=converter(array[i]);
		}
		return arrayNew;
	}

	public static T2[] Map<T,T2>(this IList<T> array, Func<T,int,T2> converter)
	{
		T2[] arrayNew=new T2[array.Count];
		for (int i=0; i<array.Count; ++i)
		{
			arrayNew[i]=converter(array[i], i);
		}
		return arrayNew;
	}
	
	//
	// LINQ-less Where
	//
	
	public static T[] Where<T>(this IList<T> array, Predicate<T> selector)
	{
		// Allocates for the worst case, where every element passes, then trims to the number
		// matched.
		T[] arrayNew=new T[array.Count];
		int ai=0;
		for (int i=0; i<array.Count; ++i)
		{
			if (selector(array[i]))
			{
				arrayNew[ai++]=array[i];
			}
		}
		Array.Resize(ref arrayNew, ai);
		return arrayNew;
	}
	
	//
	// LINQ-less Sum
	//

	public static int Sum<T>(this IList<T> array, Func<T,int> converter)
	{
		int sum=0;
		for (int i=0; i<array.Count; ++i)
		{
			sum+=converter(array[i]);
		}
		return sum;
	}

	public static float Sum<T>(this IList<T> array, Func<T,float> converter)
	{
		float sum=0.0f;
		for (int i=0; i<array.Count; ++i)
		{
			sum+=converter(array[i]);
		}
		return sum;
	}

	public static T[] ToArray<T>(this IEnumerable<T> values)
	{
		// Copies through a List, so the sequence is enumerated once.
		return new List<T>(values).ToArray();
	}

	public static T Find<T>(this IEnumerable<T> values, Predicate<T> predicate)
	{
		foreach (var v in values)
		{
			if (predicate(v))
			{
				return v;
			}
		}
		// Returns default(T) when nothing matches, which for value types cannot be told apart from
		// a matching default value.
		return default(T);
	}

	public static bool IsNullOrEmpty<T>(this T[] array)
	{
		return array==null || array.Length==0;
	}

	
	/// <summary>
	/// Holds one zero-length array per element type, created once by the static initializer.
	/// Sharing it works because a zero-length array has no elements to change.
	/// </summary>
	private class EmptyArrayOwner<T>
	{
		static readonly T[] emptyArray = new T[0];
		
		public static T[] EmptyArray
		{
			get { return emptyArray; }
		}
	}
}
