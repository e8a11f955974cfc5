// Scene building for the host: what the editor's scene and prefab files would hold, made in code. Plain UI
// references a script leaves unset are filled by reflection with children named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	private static readonly List<Component> scripts = new List<Component>();

	public static GameObject node(string name, Transform parent = null, bool active = true)
	{
		return place(new GameObject(name), parent, active);
	}

	public static GameObject ui(string name, Transform parent = null, bool active = true)
	{
		return place(new GameObject(name, typeof(RectTransform)), parent, active);
	}

	private static GameObject place(GameObject go, Transform parent, bool active)
	{
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	// A game script on its own object; its unset references are filled by wire.
	public static T script<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return add<T>(ui(name, parent, active));
	}

	public static T add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		scripts.Add(c);
		return c;
	}

	public static Text label(Transform parent, string name, string text)
	{
		Text component = ui(name, parent).AddComponent<Text>();
		component.text = text;
		return component;
	}

	public static Button button(Transform parent, string caption, UnityAction onClick, bool active = true)
	{
		GameObject go = ui(caption, parent, active);
		label(go.transform, "Label", caption);
		Button component = go.AddComponent<Button>();
		component.onClick.AddListener(onClick);
		return component;
	}

	public static T[] many<T>(Transform parent, string name, int count) where T : Component
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = ui(name + i, parent).AddComponent<T>();
		}
		return items;
	}

	public static AudioClip clip(string name, float length = 2f)
	{
		return new AudioClip(name, length);
	}

	// Fills every script made since the last call: unset engine references get a child named after the field,
	// unset references to game scripts get the scene's one, unset arrays, lists and serializable classes an empty one,
	// as the editor's serializer gives them.
	public static void wireAll()
	{
		foreach (Component c in scripts.ToArray())
		{
			wire(c);
		}
		scripts.Clear();
	}

	private static void wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsDefined(typeof(HideInInspector), true) || f.IsDefined(typeof(NonSerializedAttribute), true) || f.GetValue(c) != null)
			{
				continue;
			}
			Type t = f.FieldType;
			if (t.IsArray)
			{
				f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				f.SetValue(c, Activator.CreateInstance(t));
			}
			else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(GameController).Assembly && !typeof(Component).IsAssignableFrom(t))
			{
				f.SetValue(c, Activator.CreateInstance(t));
			}
			else if (t == typeof(GameObject))
			{
				f.SetValue(c, ui(f.Name, c.transform));
			}
			else if (typeof(Component).IsAssignableFrom(t) && t.Assembly != typeof(Build).Assembly && !t.IsAbstract)
			{
				if (t.Assembly == typeof(GameController).Assembly)
				{
					f.SetValue(c, find(t));
				}
				else
				{
					GameObject child = ui(f.Name, c.transform);
					f.SetValue(c, t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t));
				}
			}
		}
	}

	private static Component find(Type t)
	{
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			Component c = go.GetComponent(t);
			if (c != null)
			{
				return c;
			}
		}
		return null;
	}
}
