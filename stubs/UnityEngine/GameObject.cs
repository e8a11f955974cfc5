// Stand-in for the engine's GameObject (UnityEngine): a named, tagged object with a Transform and components, active or
// not; activating it wakes its components (Awake, OnEnable), deactivating it disables them and stops their coroutines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy;
		internal bool activeSelfRaw = true;

		/// <summary>
		/// Any string is kept as the tag and any number as the layer. The engine, unlike this stub,
		/// throws a UnityException when the tag is not defined in its tag list, and rejects a layer
		/// outside 0 to 31.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, Type.EmptyTypes)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tag = "Untagged";
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Engine.objects.Add(this);
			Attach(transform);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
				{
					AddComponent(t);
				}
			}
		}

		public bool activeSelf { get { return activeSelfRaw; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentRaw)
				{
					if (!t.gameObject.activeSelfRaw)
					{
						return false;
					}
				}
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value)
			{
				return;
			}
			List<GameObject> tree = Subtree();
			bool[] before = Engine.ActiveStates(tree);
			activeSelfRaw = value;
			Engine.HierarchyChanged(tree, before);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.isAsset = isAsset;
			components.Add(c);
			Engine.components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Subtree())
			{
				if (includeInactive || go.activeInHierarchy)
				{
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		// Calls the method on every script of this object (the host uses it for a native plugin's message).
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					bool withValue = Engine.FindMethod(c.GetType(), methodName, 1) != null;
					if (withValue || Engine.FindMethod(c.GetType(), methodName, 0) != null)
					{
						received = true;
						Engine.Send(c, methodName, withValue ? new object[] { value } : null);
					}
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		// This object and all below it, parents before children.
		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(list);
			return list;
		}

		private void AddSubtree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform child in transform.children)
			{
				child.gameObject.AddSubtree(list);
			}
		}
	}
}
