// Stands in for the online score service's client (namespaces GameJolt.*): in-process score
// tables kept for the process, a sign-in that checks no account, no dialogs; callbacks come at once.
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
			callback(true);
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
			callback(true);
		}

		// Best first, at most limit; with own, only the signed-in user's scores.
		public static void Get(Action<Score[]> callback, int table, int limit, bool own = false)
		{
			User user = MonoSingleton<Manager>.Instance.CurrentUser;
			callback(m_Scores.Where(e => e.table == table && (!own || (user != null && e.score.GuestName == null && e.score.PlayerName == user.Name)))
				.Select(e => e.score).OrderByDescending(s => s.Value).Take(limit).ToArray());
		}
	}
}

namespace GameJolt.UI
{
	public class Manager
	{
		public void ShowSignIn(Action<bool> callback)
		{
			callback(MonoSingleton<API.Manager>.Instance.CurrentUser != null);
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
