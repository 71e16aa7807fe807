// Stand-in for the Unity engine's built-in components and assets. They hold values; nothing is
// rendered, played or simulated. Animation and AudioSource follow game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// ---- assets -------------------------------------------------------------------------------

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}
	public enum TextureFormat { RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
		Color[] m_pixels;
		Color[] Pixels => m_pixels ??= Enumerable.Repeat(Color.white, width * height).ToArray();
		public Color[] GetPixels() => (Color[])Pixels.Clone();
		public void SetPixels(Color[] colors) => m_pixels = (Color[])colors.Clone();
		public void Apply() { }
	}

	public class RenderTexture : Texture { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a shader here, where Unity returns null for a shader it can't find;
		/// isSupported is always true.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public bool isSupported => true;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			m_props = new Dictionary<string, object>(source.m_props);
		}
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => m_props.TryGetValue("_MainTex_ST", out object v) ? (Vector2)v : Vector2.zero; set => m_props["_MainTex_ST"] = value; }
		public void SetColor(string n, Color c) => m_props[n] = c;
		public Color GetColor(string n) => m_props.TryGetValue(n, out object v) ? (Color)v : Color.white;
		public void SetFloat(string n, float f) => m_props[n] = f;
		public void SetTexture(string n, Texture t) => m_props[n] = t;
		public Texture GetTexture(string n) => m_props.TryGetValue(n, out object v) ? (Texture)v : null;
		public void SetVector(string n, Vector4 v) => m_props[n] = v;
		internal override Object ShallowCopy() => new Material(this);
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		/// <summary>
		/// Every normal becomes Vector3.up, where Unity computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals() => normals = vertices.Select(v => Vector3.up).ToArray();
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
			var max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
			bounds = new Bounds((min + max) / 2, max - min);
		}
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			// mergeSubMeshes is ignored and normals are not carried over, which Unity's
			// CombineMeshes does; every mesh lands in one triangle list.
			var verts = new List<Vector3>(); var tris = new List<int>(); var uvs = new List<Vector2>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = verts.Count;
				verts.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v)));
				uvs.AddRange(c.mesh.uv);
				tris.AddRange(c.mesh.triangles.Select(t => t + offset));
			}
			vertices = verts.ToArray(); triangles = tris.ToArray(); uv = uvs.ToArray();
		}
		public void Optimize() { }
		internal override Object ShallowCopy()
		{
			var m = (Mesh)base.ShallowCopy();
			m.vertices = (Vector3[])vertices.Clone(); m.normals = (Vector3[])normals.Clone();
			m.uv = (Vector2[])uv.Clone(); m.triangles = (int[])triangles.Clone();
			return m;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	// ---- rendering components -------------------------------------------------------------------

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size / 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0; return false; } continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			distance = Math.Max(tmin, 0);
			return tmax >= Math.Max(tmin, 0);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		Material m_material;
		public Material sharedMaterial { get; set; }
		public Material material
		{
			get
			{
				// The copy is kept only here: sharedMaterial still returns the original, whereas
				// Unity makes the instance the renderer's shared material too.
				if (m_material == null) { m_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(new Shader { name = "Diffuse" }); }
				return m_material;
			}
			set { m_material = value; sharedMaterial = value; }
		}
		public Bounds bounds
		{
			get
			{
				// A box of the mesh's size centred on the transform's position, ignoring the
				// mesh's own centre and the rotation, unlike Unity's world-space bounds; without a
				// mesh, the lossy scale is the size.
				Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
				Vector3 size = mesh != null ? Vector3.Scale(mesh.bounds.size, transform.lossyScale) : transform.lossyScale;
				return new Bounds(transform.position, size);
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Bounds localBounds { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			get { if (m_mesh == null && sharedMesh != null) { m_mesh = (Mesh)sharedMesh.ShallowCopy(); m_mesh.RenewIdentity(); sharedMesh = m_mesh; } return m_mesh ?? (m_mesh = sharedMesh = new Mesh()); }
			set { m_mesh = value; sharedMesh = value; }
		}
	}

	public enum LightShadows { None }
	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public void Render() { }
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The ray of a perspective camera through a screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			// Unlike Unity, the ray starts at the camera's position rather than on the near clip
			// plane.
			float ny = 2 * p.y / Screen.height - 1, nx = 2 * p.x / Screen.width - 1;
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var dir = new Vector3(nx * tan * aspect, ny * tan, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public class GUIElement : Behaviour { }
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
	}
	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Material material { get; set; } = new Material(new Shader { name = "GUI/Text Shader" });
		public Vector2 pixelOffset { get; set; }
	}

	// ---- particles ------------------------------------------------------------------------------

	public class ParticleSystem : Component
	{
		public void Play() { }
	}
	public class ParticleEmitter : Component
	{
		public void Emit() { }
	}

	// ---- audio ------------------------------------------------------------------------------------

	public class AudioSource : Behaviour
	{
		float m_startTime = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying => m_startTime >= 0 && !AudioListener.pause && (loop || clip == null || Time.time - m_startTime < clip.length);
		public void Play() { m_startTime = Time.time; }
		public void Stop() { m_startTime = -1; }
	}
	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	// ---- animation -------------------------------------------------------------------------------

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0 }

	public class AnimationState
	{
		internal float m_lastTime;
		internal bool m_playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length => clip?.length ?? 1;
		public float speed { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
		float m_time;
		public float time
		{
			get { if (m_playing) { m_time += (Time.time - m_lastTime) * speed; m_lastTime = Time.time; } return m_time; }
			set { m_time = value; m_lastTime = Time.time; }
		}
		internal bool Finished => wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && (speed >= 0 ? time >= length : time <= 0);
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] => m_states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => m_states.ToList().GetEnumerator();
		public int GetClipCount() => m_states.Count;
		public void AddClip(AnimationClip c, string name)
		{
			m_states.RemoveAll(s => s.name == name);
			m_states.Add(new AnimationState { name = name, clip = c, wrapMode = c.wrapMode });
			if (clip == null) clip = c;
		}
		/// <summary>Adds a named clip of the given length (the host's inspector setup).</summary>
		public void AddClip(string name, float length, WrapMode wrap = WrapMode.Once) =>
			AddClip(new AnimationClip { name = name, length = length, wrapMode = wrap }, name);
		public bool isPlaying => m_states.Any(s => s.m_playing && !s.Finished);
		public bool IsPlaying(string name) => this[name] is AnimationState s && s.m_playing && !s.Finished;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in m_states) if (o != s) o.m_playing = false;
			s.m_playing = true;
			s.time = s.speed >= 0 ? 0 : s.length;
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_states) s.m_playing = false; }
		internal override Object ShallowCopy()
		{
			var a = new Animation { clip = clip, playAutomatically = playAutomatically, wrapMode = wrapMode, m_enabled = m_enabled };
			foreach (AnimationState s in m_states) a.AddClip(s.clip, s.name);
			return a;
		}
	}
}
