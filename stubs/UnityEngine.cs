/*
 * Stand-in for the Unity engine: a plain component model with no renderer, physics or scene. Game
 * objects hold components and a transform tree, AddComponent runs a component's Awake as the
 * engine does, and positions add up local offsets without rotation or scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class GameObject {
		public string name;
		public int layer;
		public Transform transform;
		private readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (var type in components) if (type != typeof(RectTransform)) AddComponent(type);
		}

		/// <summary>
		/// Only sets the flag: unlike Unity, no OnEnable or OnDisable runs and no activeInHierarchy
		/// is kept, though InChildren reads this flag to skip inactive objects.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			// The engine calls Awake as the component is added; a plug-in starts this way.
			type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		internal IEnumerable<T> InChildren<T>(bool includeInactive) {
			if (!includeInactive && !activeSelf) return Enumerable.Empty<T>();
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.InChildren<T>(includeInactive)));
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.InChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return gameObject.InChildren<T>(includeInactive).ToArray();
		}

		public T GetComponentInParent<T>() {
			for (var t = transform; t != null; t = t.parent) {
				var component = t.GetComponent<T>();
				if (component != null) return component;
			}
			return default(T);
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here; in Unity, enabled is a property whose change runs OnEnable or
		/// OnDisable.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Keeps the local values, as worldPositionStays false does.
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (this.parent != null) this.parent.children.Remove(this);
			this.parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 position {
			get {
				if (parent == null) return localPosition;
				return parent.position + localPosition;
			}
		}

		public Vector3 lossyScale {
			get {
				if (parent == null) return localScale;
				var s = parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		// Centered on the pivot, as a rect with its pivot in the middle.
		public Rect rect {
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}

	public static class RectTransformUtility {
		// The child's rect in the root's space, found by adding the local positions between them.
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child) {
			var offset = new Vector3(0, 0, 0);
			for (var t = child; t != null && t != root; t = t.parent) {
				offset = offset + t.localPosition;
			}
			var size = child is RectTransform rect ? rect.sizeDelta : new Vector2(0, 0);
			return new Bounds(offset, new Vector3(size.x, size.y, 0));
		}
	}

	public class Canvas : Behaviour {
	}

	public class BoxCollider : Behaviour {
		public Vector3 size;
		public bool isTrigger;
	}

	public class Font {
	}

	public class Sprite {
	}

	public enum FontStyle { Normal, Bold }

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public static class Mathf {
		public static int Clamp(int value, int min, int max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		/// <summary>
		/// Stores the angles as given, unlike Unity, which builds a rotation and reads eulerAngles
		/// back in the range 0 to 360, so Euler(0, 0, -180) gives a z of -180 here but 180 in
		/// Unity.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 center {
			get { return new Vector2(x + width / 2, y + height / 2); }
		}
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public Vector3 min {
			get { return new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2); }
		}
	}

	public struct Color {
		public float r, g, b, a;

		public static readonly Color white = new Color(1, 1, 1, 1);

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		/// <summary>
		/// Calls only listeners added through AddListener; Unity's UnityEvent also calls listeners
		/// set in the editor.
		/// </summary>
		public void Invoke() {
			foreach (var call in listeners) call();
		}
	}
}
