// Stand-in for the Unity 4 player loop: the host side that a scene and the engine would supply.
// It runs frames at Application.targetFrameRate, sets input between frames, reports contacts as
// Unity's collision system would, keeps a readable log and records the level asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float frameTime, fixedTime;
		public static int frameCount { get; private set; }
		/// <summary>Every line logged, as "Log: ...", "Warning: ..." or "Error: ...".</summary>
		public static readonly List<string> log = new List<string>();
		public static bool echo = true;
		/// <summary>The host's collision system: called after each physics step to report contacts.</summary>
		public static Action contacts;

		/// <summary>Empties the scene and restores time, input, layers and screen to their start.</summary>
		public static void Reset()
		{
			scene.Clear();
			pendingDestroys.Clear();
			log.Clear();
			contacts = null;
			frameTime = fixedTime = 0;
			frameCount = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Application.targetFrameRate = -1;
			Application.requestedLevel = null;
			Input.axes.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.inputString = "";
			Input.mouseDown = false;
			Input.mousePosition = Vector3.zero;
			Physics2D.Reset();
			SetScreen(1280, 720);
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>Holds or releases a key; a key that goes down counts as pressed for the next frame.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held && !Input.held.Contains(key)) Input.down.Add(key);
			if (held) Input.held.Add(key);
			else Input.held.Remove(key);
		}

		/// <summary>A mouse click at a screen point during the next frame.</summary>
		public static void Click(Vector3 screenPosition)
		{
			Input.mousePosition = screenPosition;
			Input.mouseDown = true;
		}

		/// <summary>Characters typed during the next frame.</summary>
		public static void Type(string text) { Input.inputString = text; }

		/// <summary>Takes a template out of the scene, as a prefab is: not found, not updated.</summary>
		public static GameObject Prefab(GameObject template)
		{
			template.SetActiveSilently(true);
			scene.Remove(template);
			foreach (Transform child in template.transform) Prefab(child.gameObject);
			return template;
		}

		/// <summary>Runs frames until the given span of scaled or unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds * FrameRate);
			for (int i = 0; i < frames; i++) Frame();
		}

		static int FrameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; } }

		/// <summary>One frame: Start, FixedUpdate and the physics step as scaled time asks, Update,
		/// coroutines, then the destroys that are due.</summary>
		public static void Frame()
		{
			float dt = 1f / FrameRate;
			Starts();
			frameTime += dt * Time.timeScale;
			while (fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f && Time.timeScale > 0)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Starts();
				Call("FixedUpdate");
				foreach (Rigidbody2D body in Object.FindObjectsOfType(typeof(Rigidbody2D))) body.Step(Time.fixedDeltaTime);
				if (contacts != null) contacts();
			}
			Time.time = frameTime;
			Time.deltaTime = dt * Time.timeScale;
			Starts();
			Call("Update");
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine c in b.coroutines.ToArray())
					if (!c.done && Ready(c) && !Step(b, c)) b.coroutines.Remove(c);
			Call("LateUpdate");
			DestroyDue();
			Input.down.Clear();
			Input.inputString = "";
			Input.mouseDown = false;
			frameCount++;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m != null && !m.destroyed && m.awoken) all.Add(m);
					}
			return all;
		}

		static void Starts()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.enabled && !b.destroyed)
				{
					b.started = true;
					Invoke(b, "Start", null);
				}
		}

		static void Call(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, method, null);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a script's message with the argument, or with none where its method takes
		/// none, as Unity allows; false when it has no such method.</summary>
		static bool Invoke(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = args != null ? Find(b.GetType(), name, args.Length) : null;
			if (m == null) { m = Find(b.GetType(), name, 0); args = null; }
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Write("Error", e.InnerException);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m.destroyed && Invoke(m, name, hasValue ? new object[] { value } : null)) received = true;
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			m.awoken = true;
			Invoke(m, "Awake", null);
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Awake(c);
			foreach (Transform child in go.transform) AwakeHierarchy(child.gameObject);
		}

		static bool Ready(Coroutine c)
		{
			if (c.waiting is WaitForSeconds) return Time.time >= c.resumeAt;
			if (c.waiting is WWW) return ((WWW)c.waiting).isDone;
			if (c.waiting is Coroutine) return ((Coroutine)c.waiting).done;
			return frameCount > c.yieldFrame;
		}

		/// <summary>Runs a coroutine to its next yield; false once it has finished.</summary>
		internal static bool Step(MonoBehaviour b, Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e)
			{
				Write("Error", e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				return false;
			}
			c.waiting = c.routine.Current;
			c.yieldFrame = frameCount;
			if (c.waiting is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waiting).seconds;
			return true;
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				pendingDestroys.Remove(d);
				if (d.Key.destroyed) continue;
				if (d.Key is GameObject) DestroyObject((GameObject)d.Key);
				else DestroyComponent((Component)d.Key);
			}
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Transform child in go.transform) DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			scene.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				m.StopAllCoroutines();
				if (m.awoken) Invoke(m, "OnDestroy", null);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		/// <summary>Copies a GameObject (or a component's GameObject) with its children, components and
		/// field values, points references inside the copy at the copies, and runs Awake on it.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			AwakeHierarchy(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Engine components keep all their state; scripts keep what Unity serializes:
		/// public fields and those marked SerializeField.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		/// <summary>A script's serialized strings, arrays and lists start empty rather than null, as
		/// Unity's serializer leaves them.</summary>
		internal static void SerializedDefaults(Object script)
		{
			for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(script) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(script, "");
					else if (f.FieldType.IsArray) f.SetValue(script, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(script, Activator.CreateInstance(f.FieldType));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) n.Add(Remap(item, map));
				return n;
			}
			return value;
		}

		// Contacts: the engine's collision system is the host's part.

		/// <summary>Reports a collision between a and b as Unity does, to both: normal is the
		/// contact normal as a sees it (pointing from b toward a).</summary>
		public static void Collide(GameObject a, GameObject b, string phase, Vector2 normal, Vector2 point)
		{
			Vector2 va = a.rigidbody2D != null ? a.rigidbody2D.velocity : Vector2.zero;
			Vector2 vb = b.rigidbody2D != null ? b.rigidbody2D.velocity : Vector2.zero;
			Deliver(a, "OnCollision" + phase + "2D", Collision(b, a, normal, point, va - vb));
			Deliver(b, "OnCollision" + phase + "2D", Collision(a, b, -normal, point, vb - va));
		}

		static Collision2D Collision(GameObject other, GameObject self, Vector2 normal, Vector2 point, Vector2 relative)
		{
			ContactPoint2D contact = new ContactPoint2D { point = point, normal = normal, collider = other.collider2D };
			return new Collision2D { other = other, collider = other.collider2D, contacts = new ContactPoint2D[] { contact }, relativeVelocity = relative };
		}

		/// <summary>Reports a trigger contact (phase Enter, Stay or Exit) between a and b, to both.</summary>
		public static void Trigger(GameObject a, GameObject b, string phase)
		{
			Deliver(a, "OnTrigger" + phase + "2D", b.collider2D);
			Deliver(b, "OnTrigger" + phase + "2D", a.collider2D);
		}

		/// <summary>A particle from the particles' object has hit target.</summary>
		public static void ParticleHit(GameObject target, GameObject particles)
		{
			Deliver(target, "OnParticleCollision", particles);
			Deliver(particles, "OnParticleCollision", target);
		}

		static void Deliver(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.enabled && !m.destroyed && m.awoken) Invoke(m, message, new object[] { arg });
			}
		}

		internal static void Write(string level, object message)
		{
			string line = level + ": " + message;
			log.Add(line);
			if (echo) Console.WriteLine(line);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
