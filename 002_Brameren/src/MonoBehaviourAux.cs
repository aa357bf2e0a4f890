/*
 * Writes the list indices of components that lie within a squared distance of a target, or of each
 * other, into caller-supplied unsafe int buffers. Each method returns the count written, or -1 if
 * maxv is below the list count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MonoBehaviourAux
{
	public static unsafe int FindNeighbours<T>(this T to, int* v, int maxv, IList<T> list, float sqrMag)
		 where T:MonoBehaviour
	{
		return FindNeighboursTo(v, maxv, list, to, sqrMag);
	}

	public static unsafe int FindNeighboursTo<T>(int* v, int maxv, IList<T> list, T to, float sqrMag)
		 where T:MonoBehaviour
	{
		Vector3 posTo=to.transform.position;
		int count=list.Count;
		int c=0;
		if (maxv<count) return -1;
		for (int i=0; i<count; ++i)
		{
			if (to==list[i]) continue;
			Vector3 posI=list[i].transform.position;
			Vector3 dir=posTo-posI;
			if (dir.sqrMagnitude<=sqrMag && c<maxv)
			{
				v[c++]=i;
			}
		}
		return c;
	}

	public static unsafe int FindNeighbouringPairs<T>(int* v, int maxv, IList<T> list, float sqrMag)
		 where T:MonoBehaviour
	{
		int count=list.Count;
		int c=0;
		if (maxv<count) return -1;

		for (int i=0; i<count-1; ++i)
		{
			Vector3 posI=list[i].transform.position;
			for (int j=i+1; j<count; ++j)
			{
				Vector3 posJ=list[j].transform.position;
				Vector3 dir=posI-posJ;
				if (dir.sqrMagnitude<=sqrMag && c<maxv)
				{
					// Packs both indices into one int, with i shifted into the high bits and j in
					// the low 16 bits, so j must stay below 65536. Example: i=2, j=5 gives 131077.
					v[c++]=(i<<16)|j;
				}
			}
		}
		return c;
	}
}
