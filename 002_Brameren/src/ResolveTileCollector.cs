/*
 * Collects board objects in insertion order; duplicates are kept, and the list stays filled until
 * ClearResolve.
 */
using System.Collections.Generic;

public class ResolveTileCollector
{
	private List<BoardObject> resolveObjects;

	public ResolveTileCollector()
	{
		resolveObjects = new List<BoardObject>();
	}

	public void AddResolve(BoardObject boardObject)
	{
		resolveObjects.Add(boardObject);
	}

	public void ClearResolve()
	{
		resolveObjects.Clear();
	}

	/// <summary>
	/// Returns a copy, so callers can change the result without altering the collection.
	/// </summary>
	public List<BoardObject> GetBoardObjects()
	{
		return new List<BoardObject>(resolveObjects);
	}

	public bool IsEmpty()
	{
		return resolveObjects.Count == 0;
	}
}
