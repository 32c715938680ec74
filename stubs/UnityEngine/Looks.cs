// Stand-in for Unity 4's renderers, text, GUI, camera, lights, particles and sound (UnityEngine).
// Nothing is drawn or heard: each keeps the state that scripts set and read back, and records what
// was played or emitted for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingOrder;
		bool ownMaterial;

		/// <summary>The renderer's own copy of its material, made on first read, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		/// <summary>Two points to start with, as a new LineRenderer has in Unity.</summary>
		public Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };
		public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set
			{
				if (value.Length != 0 && value.Length != verts.Length)
				{
					Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
					return;
				}
				uvs = (Vector2[])value.Clone();
			}
		}
		public int[] triangles
		{
			get { return (int[])tris.Clone(); }
			set
			{
				if (value.Length % 3 != 0)
				{
					Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
					return;
				}
				foreach (int i in value)
				{
					if (i < 0 || i >= verts.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				}
				tris = (int[])value.Clone();
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}

	public class Light : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float startLifetime = 5f;
		/// <summary>Host side: how many particles Emit has been asked for.</summary>
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		/// <summary>The inset placed at the transform's viewport position, in screen pixels, widened by
		/// the transform's scale as a share of the screen (centred there), as Unity sizes it.</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			Rect r = new Rect((p.x - s.x / 2f) * Screen.width + pixelInset.x, (p.y - s.y / 2f) * Screen.height + pixelInset.y,
				s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
			return enabled && r.Contains(screenPosition);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>Orthographic: the screen point is placed on the camera's view rectangle.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = Screen.width / (float)Screen.height;
			Vector3 offset = new Vector3((position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				(position.y / Screen.height - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * offset;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;
		/// <summary>Host side: every clip started, in order.</summary>
		public List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = true; played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }
	}
}
