// Stand-in for UnityEngine.Object (engine not available here): null-when-destroyed, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int instanceId = ++lastId;
		internal bool destroyed, dying;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return instanceId; }

		public static bool operator ==(Object a, Object b)
		{
			if (a is null) return b is null || b.destroyed;
			if (b is null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object marks its whole root hierarchy to be kept, whereas Unity keeps only
			// root objects and just warns when given a child.
			if (!(go is null)) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy) continue;
				// Only components are searched, so asking for typeof(GameObject) always gives null
				// here, whereas Unity can return a GameObject.
				foreach (Component c in go.comps)
					if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			EngineHost.Activated(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
		{
			var d = new GameObject(s.name);
			d.self = s.self;
			d.tag = s.tag;
			map[s] = d;
			map[s.tr] = d.tr;
			d.tr.CopyLocal(s.tr);
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)New(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				EngineHost.Attach(d, n, false);
				map[c] = n;
			}
			foreach (Transform ch in s.tr.children)
			{
				GameObject dc = CloneTree(ch.gameObject, map);
				dc.tr.parentT = d.tr;
				d.tr.children.Add(dc.tr);
			}
			return d;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static bool IsEngineType(Type t)
		{
			return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineType(t)) continue;
				bool all = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!all && !Serialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, all, depth));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) return false;
			bool marked = false;
			foreach (object a in f.GetCustomAttributes(true)) if (a.GetType().Name == "SerializeField") marked = true;
			return (f.IsPublic || marked) && SerializableType(f.FieldType, true);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool SerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
			if (IsList(t)) return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
			if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System")) return false;
			if (t.Assembly == typeof(Object).Assembly) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool all, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate del)
			{
				if (del.Target != null && map.TryGetValue(del.Target, out object nt) && del.GetInvocationList().Length == 1)
					return Delegate.CreateDelegate(t, nt, del.Method);
				return v;
			}
			// Plain nested objects deeper than this are copied as null, a shallower cutoff than
			// the serialization depth limit of 10 that Unity applies.
			if (depth > 7) return null;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, all, depth + 1), i);
				return n;
			}
			if (IsList(t))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(CopyValue(x, map, all, depth + 1));
				return l;
			}
			if (SerializableType(t, false))
			{
				object n = New(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return all ? v : null;
		}
	}
}
