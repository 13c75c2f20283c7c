// Stands in for the online score service's client (namespaces GameJolt.*): in-process score
// tables kept for the process, a sign-in that checks no account, no dialogs; every callback comes
// on a later frame, in the order asked, through the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameJolt.API.Core;
using GameJolt.API.Objects;

namespace GameJolt.API.Core
{
	public class MonoSingleton<T> where T : new()
	{
		public static T Instance { get; } = new T();
	}
}

namespace GameJolt.API.Enums
{
	// The game imports this namespace but uses none of its types.
	internal enum Unused
	{
	}
}

namespace GameJolt.API.Objects
{
	public class User
	{
		public string Name;

		public User(string name, string token)
		{
			Name = name;
		}

		public void SignIn(Action<bool> callback)
		{
			MonoSingleton<Manager>.Instance.CurrentUser = this;
			Scores.Later(() => callback(true));
		}
	}

	public class Score
	{
		public int Value;
		public string Text;
		public string PlayerName;
		public string GuestName;
		public float Time;
	}
}

namespace GameJolt.API
{
	public class Manager
	{
		// Null until User.SignIn; set it back to null to sign out.
		public User CurrentUser { get; set; }
	}

	public static class Scores
	{
		internal static readonly List<(int table, Score score)> m_Scores = new List<(int table, Score score)>();

		public static void Add(int value, string text, int table, string extra, Action<bool> callback)
		{
			Store(table, new Score { Value = value, Text = text, PlayerName = MonoSingleton<Manager>.Instance.CurrentUser?.Name }, callback);
		}

		public static void Add(int value, string text, string guestName, int table, string extra, Action<bool> callback)
		{
			Store(table, new Score { Value = value, Text = text, PlayerName = guestName, GuestName = guestName }, callback);
		}

		static void Store(int table, Score score, Action<bool> callback)
		{
			score.Time = UnityEngine.Time.time;
			m_Scores.Add((table, score));
			Later(() => callback(true));
		}

		// Best first, at most limit; with own, only the signed-in user's scores.
		public static void Get(Action<Score[]> callback, int table, int limit, bool own = false)
		{
			User user = MonoSingleton<Manager>.Instance.CurrentUser;
			Score[] found = m_Scores.Where(e => e.table == table && (!own || (user != null && e.score.GuestName == null && e.score.PlayerName == user.Name)))
				.Select(e => e.score).OrderByDescending(s => s.Value).Take(limit).ToArray();
			Later(() => callback(found));
		}

		// The answer comes on the next frame, after Update, as a request's would.
		internal static void Later(Action answer)
		{
			UnityEngine.Engine.s_Answers.Add(answer);
		}
	}
}

namespace GameJolt.UI
{
	public class Manager
	{
		public void ShowSignIn(Action<bool> callback)
		{
			bool signedIn = MonoSingleton<API.Manager>.Instance.CurrentUser != null;
			API.Scores.Later(() => callback(signedIn));
		}

		public void ShowLeaderboards()
		{
			foreach (var e in API.Scores.m_Scores.OrderBy(e => e.table).ThenByDescending(e => e.score.Value))
			{
				Debug.Log("table " + e.table + ": " + e.score.PlayerName + " " + e.score.Value);
			}
		}
	}
}
