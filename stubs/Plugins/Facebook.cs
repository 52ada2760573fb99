// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON): signs in the account of the JSON file named by SOCCER_FACEBOOK; answers on the game thread.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult {}
	public interface IAppRequestResult : IResult {}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	class Result : ILoginResult, IAppRequestResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public Texture2D Texture { get; set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			FBAnswers.Add(() => onInitComplete());
		}

		/// <summary>
		/// Permissions are ignored and no dialog shows, unlike the SDK, which asks the player to
		/// sign in.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			JSONObject me = Account();
			Result r = new Result();
			if (me == null)
			{
				r.Cancelled = true;
				r.RawResult = "{\"cancelled\":true}";
			}
			else
			{
				IsLoggedIn = true;
				AccessToken.CurrentAccessToken = new AccessToken();
				r.RawResult = "{\"user_id\":" + me["id"] + "}";
			}
			FBAnswers.Add(() => callback(r));
		}

		/// <summary>
		/// method is ignored and no Graph API request is made; a picture comes back as a blank 1x1
		/// texture.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			JSONObject me = Account();
			Result r = new Result();
			if (me == null)
				r.Error = "not signed in";
			else if (query == "/me")
				r.RawResult = "{\"id\":" + me["id"] + ",\"name\":" + me["name"] + "}";
			else if (query == "/me/friends")
				r.RawResult = "{\"data\":" + me["friends"] + "}";
			else if (query.EndsWith("/picture"))
				r.Texture = new Texture2D(1, 1);
			else
				r.Error = "unknown query " + query;
			FBAnswers.Add(() => callback(r));
		}

		/// <summary>
		/// Shows no dialog and sends nothing, unlike the SDK; every call reports the same fixed
		/// request.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			Result r = new Result();
			r.RawResult = "{\"request\":\"1\",\"to\":[]}";
			FBAnswers.Add(() => callback(r));
		}

		static JSONObject Account()
		{
			string path = Environment.GetEnvironmentVariable("SOCCER_FACEBOOK");
			return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new JSONObject(File.ReadAllText(path));
		}
	}

	// Persistent object whose Update runs the SDK's answers on the game thread, after the call has returned.
	class FBAnswers : MonoBehaviour
	{
		static FBAnswers host;
		static Queue<Action> answers = new Queue<Action>();

		public static void Add(Action a)
		{
			if (!host)
			{
				GameObject go = new GameObject("FacebookSDK");
				DontDestroyOnLoad(go);
				host = go.AddComponent<FBAnswers>();
			}
			answers.Enqueue(a);
		}

		void Update()
		{
			while (answers.Count > 0)
				answers.Dequeue()();
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string,object>, arrays List<object>, numbers long or double.
		public static object Deserialize(string json)
		{
			return Value(new JSONObject(json));
		}

		static object Value(JSONObject o)
		{
			switch (o.type)
			{
			case JSONObject.Type.OBJECT:
				Dictionary<string, object> d = new Dictionary<string, object>();
				for (int i = 0; i < o.list.Count; i++)
					d[o.keys[i]] = Value(o.list[i]);
				return d;
			case JSONObject.Type.ARRAY:
				return o.list.ConvertAll(Value);
			case JSONObject.Type.STRING:
				return o.str;
			case JSONObject.Type.NUMBER:
				// Any whole value, even one written as 2.0, becomes long here, unlike MiniJSON,
				// which gives double for a number with a decimal point.
				return o.n == Math.Floor(o.n) ? (object)(long)o.n : o.n;
			case JSONObject.Type.BOOL:
				return o.b;
			}
			return null;
		}
	}
}
