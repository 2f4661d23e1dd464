// Stand-in for the Unity engine's UnityEngine.Object (Unity null semantics, Instantiate,
// Destroy, FindObjectsOfType), the yield instructions and the script attributes.
// No Unity code runs here; the work is done by the Engine class in Engine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		[NonSerialized] internal int m_InstanceID = ++s_NextId;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";

		/// <summary>A component's name is its GameObject's name, as in Unity.</summary>
		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		internal static int NewInstanceID() { return ++s_NextId; }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull) return true;
			if (bNull) return a.m_Destroyed;
			if (aNull) return b.m_Destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null) return false;
			return CompareBaseObjects(this, o);
		}
		public override int GetHashCode() { return m_InstanceID; }
		public override string ToString() { return GetName() + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		/// <summary>Destroyed at the end of the current frame.</summary>
		public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
		/// <summary>Destroyed at the end of the frame where t seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (!target) return;
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			// The flag is set on any GameObject, child or root, in this stub, while Unity keeps
			// only root objects, or components on them, across scene loads and warns otherwise.
			if ((object)go != null) go.m_DontDestroyOnLoad = true;
		}

		/// <summary>Live objects only (never assets); components on inactive GameObjects are skipped.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] all = Engine.FindObjectsOfType(typeof(T), true);
			return all.Length > 0 ? (T)all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = Engine.FindObjectsOfType(typeof(T), false);
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Returned by StartCoroutine; yielding it waits until that coroutine has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal System.Collections.IEnumerator m_Root;
		internal readonly List<System.Collections.IEnumerator> m_Stack = new List<System.Collections.IEnumerator>();
		internal bool m_Finished;
		internal int m_YieldFrame;
		internal int m_WaitKind;
		internal double m_Until;
		internal object m_WaitObj;

		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// progress jumps straight from 0 to 1 in this stub, while Unity reports intermediate
		/// values as the operation proceeds.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	// ---- Attributes (they change nothing here, except RequireComponent) ----

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public readonly float height;
		public SpaceAttribute(float height) { this.height = height; }
	}
}
