// Stand-in for the engine's Object (UnityEngine): the base of everything the engine owns. A destroyed object compares
// equal to null and tests false; Destroy takes effect at the end of the frame; Instantiate deep-copies a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool isAsset;   // a prefab or registered resource: never woken, never found, kept across loads
		private string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeExact + t));
			}
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T)))
			{
				found.Add((T)o);
			}
			return found.ToArray();
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.isAsset = false;
			return copy;
		}
	}

	// Instantiate: copies a GameObject hierarchy (or a plain Object) and every component's fields. Objects inside the
	// copied hierarchy are remapped to their copies; arrays, List<T>, structs and the project's [Serializable] classes
	// are deep-copied; delegates bound to a copied component are re-bound; [NonSerialized] fields and other reference
	// types (dictionaries, enumerators...) keep what the new component's own initialisers made, as in the engine.
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				// Any other Object gets a member-wise copy here. Arrays, lists and class instances
				// it holds stay shared with the original, and [NonSerialized] fields are copied
				// too. The engine instead fills a new instance from the original's serialized data
				// only.
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sourceComponents = new List<Component>();
			GameObject root;
			Engine.suppress++;
			try
			{
				root = CloneTree(source, null, map, sourceComponents);
				root.name = source.name + "(Clone)";
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
				foreach (Component c in sourceComponents)
				{
					CopyFields(c, map[c], c is Transform ? typeof(Transform) : typeof(Component), map);
				}
			}
			finally
			{
				Engine.suppress--;
			}
			Engine.WakeTree(root);
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map, List<Component> sourceComponents)
		{
			GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfRaw = source.activeSelf;
			map[source] = go;
			Transform t = go.transform;
			t.lp = source.transform.lp;
			t.lr = source.transform.lr;
			t.ls = source.transform.ls;
			if (parent != null)
			{
				t.parentLink = parent.transform;
			}
			foreach (Component c in source.components)
			{
				Component copy = c is Transform ? t : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
				{
					go.Attach(copy);
				}
				map[c] = copy;
				sourceComponents.Add(c);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, go, map, sourceComponents);
			}
			return go;
		}

		private static FieldInfo[] Fields(Type type, Type stop)
		{
			lock (fieldCache)
			{
				FieldInfo[] fields;
				if (!fieldCache.TryGetValue(type, out fields))
				{
					List<FieldInfo> list = new List<FieldInfo>();
					for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
					{
						list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
					}
					fields = list.ToArray();
					fieldCache[type] = fields;
				}
				return fields;
			}
		}

		private static void CopyFields(object source, object target, Type stop, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType(), stop))
			{
				object value;
				if (!f.IsDefined(typeof(NonSerializedAttribute), false) && TryCopy(f.GetValue(source), map, out value))
				{
					f.SetValue(target, value);
				}
			}
		}

		private static bool IsProjectSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
		}

		// False when the value is of a kind the engine does not copy (the target keeps its own).
		private static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string)
			{
				return true;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is decimal)
			{
				return true;
			}
			if (value is Object)
			{
				object mapped;
				if (map.TryGetValue(value, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			if (value is Delegate)
			{
				Delegate result = null;
				foreach (Delegate d in ((Delegate)value).GetInvocationList())
				{
					object target;
					result = Delegate.Combine(result, d.Target != null && map.TryGetValue(d.Target, out target)
						? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
				}
				copy = result;
				return true;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element;
					array.SetValue(TryCopy(source.GetValue(i), map, out element) ? element : source.GetValue(i), i);
				}
				copy = array;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					object element;
					list.Add(TryCopy(item, map, out element) ? element : item);
				}
				copy = list;
				return true;
			}
			// This stub deep-copies any struct, with or without [Serializable]. The engine copies
			// a project struct only when it is marked [Serializable]; otherwise the clone's field
			// keeps what its initialiser made.
			if (t.IsValueType)
			{
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, boxed, null, map);
				copy = boxed;
				return true;
			}
			if (IsProjectSerializable(t))
			{
				object existing;
				// A class instance reached twice in one Instantiate call becomes one shared copy
				// in this stub. The engine's default serialization writes plain [Serializable]
				// instances inline, so two fields that share one instance get two separate copies
				// in the clone.
				if (map.TryGetValue(value, out existing))
				{
					copy = existing;
					return true;
				}
				object plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[value] = plain;
				CopyFields(value, plain, null, map);
				copy = plain;
				return true;
			}
			return false;
		}
	}
}
