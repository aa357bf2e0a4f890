// Stand-in for UnityEngine (Unity is the host and is not rebuilt): MissingComponentException, thrown when a needed
// component is not on an object.
using System;

namespace UnityEngine
{
	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}
}
