// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass), UnityEngine.iOS.DeviceGeneration and the UnityEngine.SocialPlatforms.GameCenter namespace (outside code, not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>
	/// A Java object as a phone answers: the player's current activity, its Resources and their
	/// Configuration. Only what the game asks is known; anything else throws as a missing Java member would.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The Configuration.screenLayout size class: 1 small, 2 normal (the default), 3 large, 4 xlarge.</summary>
		public static int screenLayoutSize = 2;
		/// <summary>Answers of the activity's own methods, as the game's activity would give them on a phone.</summary>
		public static readonly Dictionary<string, object> activityAnswers = new Dictionary<string, object> {
			{ "isInNabiMode", false }, { "isWhisperSyncComplete", true } };

		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (className == "android.content.res.Configuration") fields["screenLayout"] = screenLayoutSize;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result;
			if (className == "com.unity3d.player.UnityPlayerActivity" && methodName == "getResources") result = new AndroidJavaObject("android.content.res.Resources");
			else if (className == "android.content.res.Resources" && methodName == "getConfiguration") result = new AndroidJavaObject("android.content.res.Configuration");
			else if (className == "com.unity3d.player.UnityPlayerActivity" && activityAnswers.TryGetValue(methodName, out result)) { }
			else throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
			return (T)result;
		}

		public T Get<T>(string fieldName)
		{
			if (!fields.TryGetValue(fieldName, out object v)) throw new AndroidJavaException("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
			return (T)v;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string name;

		public AndroidJavaClass(string className) : base(className) { name = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + name);
		}
	}
}

namespace UnityEngine.iOS
{
	public enum DeviceGeneration { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>The game only imports this namespace; Game Center is never signed in on this (Android) stand-in.</summary>
	public class GameCenterPlatform { }
}
