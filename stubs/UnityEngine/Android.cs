// Stand-in for the engine's Android bridge (UnityEngine): AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable.
// A device stand-in: every call is recorded in AndroidJavaObject.calls and printed as a line "[android] ..." on standard
// output. GetStatic<string> of an Intent constant gives its Android value (ACTION_SEND: "android.intent.action.SEND");
// calls with an object result give a new AndroidJavaObject named after the call, others the type's default;
// "runOnUiThread" runs the runnable it is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	// One recorded call: `target` is the class name for static calls, or the object's description.
	public sealed class AndroidJavaCall
	{
		public string target;
		public string method;
		public object[] args;
		public override string ToString()
		{
			return (method == "<init>" ? "new " + target : target + "." + method) + "(" + AndroidJavaObject.FormatArgs(args) + ")";
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
		protected string className;
		private string description;
		// A new Java object of that class (recorded as a constructor call).
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			description = className;
			Record(className, "<init>", args);
		}
		// A class reference (no call) or an object given back by a call.
		internal AndroidJavaObject(string className, string description)
		{
			this.className = className;
			this.description = description;
		}
		public void Call(string methodName, params object[] args)
		{
			Record(description, methodName, args);
			RunRunnables(methodName, args);
		}
		public T Call<T>(string methodName, params object[] args)
		{
			AndroidJavaCall call = Record(description, methodName, args);
			RunRunnables(methodName, args);
			return Result<T>(call.ToString());
		}
		public void CallStatic(string methodName, params object[] args)
		{
			Record(className, methodName, args);
			RunRunnables(methodName, args);
		}
		public T CallStatic<T>(string methodName, params object[] args)
		{
			AndroidJavaCall call = Record(className, methodName, args);
			RunRunnables(methodName, args);
			return Result<T>(call.ToString());
		}
		public T GetStatic<T>(string fieldName)
		{
			string field = className + "." + fieldName;
			if (typeof(T) == typeof(string) && className == "android.content.Intent")
			{
				if (fieldName.StartsWith("ACTION_"))
					return (T)(object)("android.intent.action." + fieldName.Substring(7));
				if (fieldName.StartsWith("EXTRA_"))
					return (T)(object)("android.intent.extra." + fieldName.Substring(6));
				if (fieldName.StartsWith("CATEGORY_"))
					return (T)(object)("android.intent.category." + fieldName.Substring(9));
			}
			return Result<T>(field);
		}
		public void Dispose()
		{
		}
		public override string ToString()
		{
			return description;
		}
		private static T Result<T>(string description)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
				return (T)(object)new AndroidJavaObject("java.lang.Object", description);
			return default(T);
		}
		private static AndroidJavaCall Record(string target, string method, object[] args)
		{
			AndroidJavaCall call = new AndroidJavaCall();
			call.target = target;
			call.method = method;
			call.args = args ?? new object[0];
			calls.Add(call);
			Console.WriteLine("[android] " + call);
			return call;
		}
		private static void RunRunnables(string methodName, object[] args)
		{
			if (methodName != "runOnUiThread" || args == null)
				return;
			foreach (object arg in args)
			{
				AndroidJavaRunnable runnable = arg as AndroidJavaRunnable;
				if (runnable != null)
					runnable();
			}
		}
		internal static string FormatArgs(object[] args)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (i > 0)
					sb.Append(", ");
				object arg = args[i];
				if (arg == null)
					sb.Append("null");
				else if (arg is string)
					sb.Append('"').Append((string)arg).Append('"');
				else if (arg is bool)
					sb.Append((bool)arg ? "true" : "false");
				else if (arg is AndroidJavaRunnable)
					sb.Append("Runnable");
				else if (arg is IFormattable)
					sb.Append(((IFormattable)arg).ToString(null, CultureInfo.InvariantCulture));
				else
					sb.Append(arg.ToString());
			}
			return sb.ToString();
		}
	}

	// A Java class: its static methods and fields.
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, className)
		{
		}
	}
}
