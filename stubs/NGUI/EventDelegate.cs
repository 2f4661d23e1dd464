// Stands in for the NGUI UI library: EventDelegate, a serializable call of a method by name on a
// MonoBehaviour (with parameters).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	/// <summary>
	/// One argument of the call: obj itself, or the field or property of obj that field names
	/// (obj itself when obj has no such member), unless a value was set directly.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		object mValue;
		bool mHasValue;

		public Parameter()
		{
		}

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get
			{
				if (mHasValue)
					return mValue;
				if (obj == null)
					return null;
				if (!string.IsNullOrEmpty(this.field))
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					PropertyInfo prop = obj.GetType().GetProperty(this.field, flags);
					if (prop != null && prop.GetIndexParameters().Length == 0)
						return prop.GetValue(obj, null);
					FieldInfo fi = obj.GetType().GetField(this.field, flags);
					if (fi != null)
						return fi.GetValue(obj);
				}
				return obj;
			}
			set
			{
				mValue = value;
				mHasValue = true;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; }
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
		set { mParameters = value; }
	}

	/// <summary>
	/// Calls the target's method (private ones too, the most derived class's
	/// first) with the parameters' values. False when there is nothing to call.
	/// </summary>
	public bool Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;

		int count = mParameters == null ? 0 : mParameters.Length;
		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, count);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + " taking " + count + " argument(s)");
			return false;
		}

		ParameterInfo[] infos = method.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; i++)
			args[i] = Convert(mParameters[i].value, infos[i].ParameterType);

		try
		{
			method.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static MethodInfo FindMethod(Type type, string name, int argCount)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name == name && m.GetParameters().Length == argCount)
					return m;
			}
		}
		return null;
	}

	// A component or GameObject argument is turned into the GameObject or the component the
	// method takes, as NGUI's inspector allows.
	static object Convert(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
			return value;
		GameObject go = value as GameObject;
		if (go == null && value is Component)
			go = ((Component)value).gameObject;
		if (go != null)
		{
			if (type == typeof(GameObject))
				return go;
			if (typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
		}
		return value;
	}

	/// <summary>Executes each delegate of a copy of the list, so they may change the list.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
				del.Execute();
		}
	}
}
