// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass). It stands in
// for the native plugin com.telrolin.plugin.JNBridge as a device without its services: every call
// is logged, nothing is shown, queries answer empty, and a purchase or a restore answers through
// the callbacks the plugin sends with UnitySendMessage (purchase failed, restore with nothing).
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
			if (m_className == "com.telrolin.plugin.JNBridge") Plugin(method, args);
			return null;
		}

		static string Describe(object a) => a switch
		{
			null => "null",
			AndroidJavaObject o when o.m_className == "array" => "[" + string.Join(", ", ((object[])o.m_values[0]).Select(Describe)) + "]",
			AndroidJavaObject o => o.m_values.Count > 0 ? Describe(o.m_values[0]) : o.m_className,
			string s => "\"" + s + "\"",
			_ => a.ToString(),
		};

		/// <summary>The plugin's answers on a device without billing: a purchase fails, a restore finds nothing.</summary>
		static void Plugin(string method, object[] args)
		{
			string answer = method == "InAppPurchase" ? "InAppPurchaseFailedCallback" : method == "InAppRestore" ? "InAppRestoreCallbackIsReady" : null;
			GameObject receiver = GameObject.Find("InAppManager");
			if (answer != null && receiver != null) receiver.SendMessage(answer, "", SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
