// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass). It stands in
// for the native plugin com.telrolin.plugin.JNBridge as a device without billing or leaderboard
// services: every call is logged, nothing is shown, queries answer empty, and a purchase or a restore
// answers through the callbacks the plugin sends with UnitySendMessage (purchase failed, restore with
// nothing). Its ad network has fill for awarded videos: once initialised a video is ready, and a shown
// video answers AwardedVideoCompleted on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_className;
		internal readonly List<object> m_values = new List<object>();

		/// <summary>Every call made on the bridge, for the host's output and tests.</summary>
		public static readonly List<string> CallLog = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
			if (args != null) m_values.AddRange(args);
		}

		public void Call(string method, params object[] args) => Dispatch(method, args);
		public T Call<T>(string method, params object[] args) => (T)Answer(typeof(T), Dispatch(method, args));
		public void CallStatic(string method, params object[] args) => Dispatch(method, args);
		public T CallStatic<T>(string method, params object[] args) => (T)Answer(typeof(T), Dispatch(method, args));
		public void Dispose() { }

		static object Answer(Type t, object value)
		{
			if (value != null && t.IsInstanceOfType(value)) return value;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		object Dispatch(string method, object[] args)
		{
			args ??= new object[0];
			if (m_className == "java.lang.reflect.Array")
			{
				// newInstance(type, length) and set(array, index, value) build Java arrays.
				if (method == "newInstance") return new AndroidJavaObject("array", (object)new object[Convert.ToInt32(args[1])]);
				if (method == "set" && args[0] is AndroidJavaObject arr)
				{
					var values = (object[])arr.m_values[0];
					values[Convert.ToInt32(args[1])] = args[2] is AndroidJavaObject boxed ? boxed.m_values.FirstOrDefault() : args[2];
				}
				return null;
			}
			string line = $"[native] {method}({string.Join(", ", args.Select(Describe))})";
			CallLog.Add(line);
			Debug.Log(line);
			return m_className == "com.telrolin.plugin.JNBridge" ? Plugin(method, args) : null;
		}

		static string Describe(object a) => a switch
		{
			null => "null",
			AndroidJavaObject o when o.m_className == "array" => "[" + string.Join(", ", ((object[])o.m_values[0]).Select(Describe)) + "]",
			AndroidJavaObject o => o.m_values.Count > 0 ? Describe(o.m_values[0]) : o.m_className,
			string s => "\"" + s + "\"",
			_ => a.ToString(),
		};

		static bool s_adsInitialized;

		/// <summary>The plugin's answers: a purchase fails, a restore finds nothing, an awarded video is ready and completes.</summary>
		static object Plugin(string method, object[] args)
		{
			s_adsInitialized |= method == "AdsSdkInitialize";
			if (method == "AwardedVideoIsAvailable") return s_adsInitialized;
			if (method == "AdsSdkShowAwardedVideo" && s_adsInitialized)
				PlayerLoop.NextFrame(() => GameObject.Find("NativeEventsController")?.SendMessage("AwardedVideoCompleted", "", SendMessageOptions.DontRequireReceiver));
			string answer = method == "InAppPurchase" ? "InAppPurchaseFailedCallback" : method == "InAppRestore" ? "InAppRestoreCallbackIsReady" : null;
			GameObject receiver = GameObject.Find("InAppManager");
			if (answer != null && receiver != null) receiver.SendMessage(answer, "", SendMessageOptions.DontRequireReceiver);
			return null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
