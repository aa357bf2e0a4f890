// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in and Graph API service: the SDK
// initializes, but no one is signed in: a login ends in its callback with an error and no access token,
// and a Graph API call ends with an error and no data. Only a test's own call (FB.TestSignIn) signs in a
// test user.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public class AccessToken
	{
		/// <summary>The signed-in user's token; null unless a test signed in its test user.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB
	{
		private const string NotAvailable = "Facebook sign-in is not available in this build";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("FB.LogInWithReadPermissions: " + NotAvailable);
			if (callback != null)
			{
				callback(new Result(NotAvailable));
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// For tests only: signs in a test user with this id, as a login on the device before would have left
		/// it. Nothing in the game or the start calls it; LogOut signs the user out.
		/// </summary>
		public static void TestSignIn(string userId)
		{
			AccessToken.CurrentAccessToken = new AccessToken { UserId = userId, TokenString = "test-" + userId };
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			if (callback != null)
			{
				callback(new Result("Graph API request '" + query + "' failed: not available"));
			}
		}

		private class Result : ILoginResult, IGraphResult
		{
			public string Error { get; }
			public string RawResult { get { return null; } }
			public bool Cancelled { get { return false; } }
			public Texture2D Texture { get { return null; } }

			public Result(string error)
			{
				Error = error;
			}
		}
	}
}
