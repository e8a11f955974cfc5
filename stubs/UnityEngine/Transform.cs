// Stand-in for the engine's Transform and RectTransform (UnityEngine): position, rotation and scale in a parent/child
// hierarchy (world values computed through the parents), euler angles in the engine's Z-X-Y order, 0..360.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentRaw == null ? lp : parentRaw.TransformPoint(lp); }
			set { lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRaw == null ? lr : parentRaw.rotation * lr; }
			set { lr = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// Internal in this stub, whereas Unity's lossyScale is public; here it is only the product
		/// of the local scales up the chain of parents.
		/// </summary>
		internal Vector3 lossyScale { get { return parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls); } }

		/// <summary>
		/// Internal in this stub, whereas Unity's Transform.root is public.
		/// </summary>
		internal Transform root { get { return parentRaw == null ? this : parentRaw.root; } }

		public Transform parent { get { return parentRaw; } set { SetParent(value, true); } }

		/// <summary>
		/// This stub has only the two-argument form; Unity also has SetParent(parent), which keeps
		/// the world position.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentRaw)
			{
				return;
			}
			for (Transform t = newParent; t != null; t = t.parentRaw)
			{
				if (t == this)
				{
					Debug.LogError("Can't make " + name + " a child of itself");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			List<GameObject> tree = gameObject.Subtree();
			bool[] before = Engine.ActiveStates(tree);
			parentLink = newParent;
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				ls = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			if (newParent != null && newParent.isAsset && !isAsset)
			{
				Engine.MarkAsset(gameObject);
			}
			Engine.HierarchyChanged(tree, before);
		}

		// Links without keeping the world position and without waking anything (for building copies).
		internal Transform parentLink
		{
			set
			{
				if (parentRaw != null)
				{
					parentRaw.children.Remove(this);
				}
				parentRaw = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Over a copy of the children, so they may be destroyed or moved while looping.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = lp + lr * Vector3.Scale(ls, point);
			return parentRaw == null ? p : parentRaw.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentRaw == null ? point : parentRaw.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				lr = lr * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}
	}

	// The transform of a UI object: its anchored position is its local x/y; its rect is sizeDelta around the middle.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>
		/// Unity measures anchoredPosition from the anchors instead of taking the local position as
		/// it stands.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}
}
