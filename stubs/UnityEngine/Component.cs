// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): parts of a GameObject; a Behaviour can
// be enabled or not; a MonoBehaviour is a script: the engine calls its Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy (private ones too) and runs its coroutines and Invoke calls.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool started;
		internal bool enabledCalled;   // OnEnable has been sent and OnDisable not yet

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		// The old shortcuts for this object's Camera and Renderer.
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		internal virtual bool engineEnabled { get { return true; } }

		// Engine callbacks for stand-in components.
		protected internal virtual void OnEngineEnable()
		{
		}

		protected internal virtual void OnEngineDisable()
		{
		}

		protected internal virtual void OnEngineUpdate()
		{
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					Engine.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }

		internal override bool engineEnabled { get { return _enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName, 1) ?? Engine.FindMethod(GetType(), methodName, 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { value } : null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(co => co.owner == this && co.routine == routine);
		}

		// Calls the method (private ones too) after `time` seconds of scaled time.
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, methodName = methodName, time = Time.timeExact + time, frame = Time.frameCount });
		}
	}
}
