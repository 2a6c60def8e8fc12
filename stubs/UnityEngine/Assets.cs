// Stand-in for the Unity engine's Renderer, MeshRenderer, Material, Texture, Texture2D, TextAsset, GUIText, AudioSource, AudioClip, AudioListener and Animation: state only, no output.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] bool ownMaterial;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		// As Unity's: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
		public Material() { }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Material material { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool ignoreListenerVolume { get; set; }
		/// <summary>
		/// Stays true after Play until Stop, Pause or deactivation, even for a clip that does not
		/// loop and has run past its length; in Unity it turns false when such a clip ends.
		/// </summary>
		public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
		public void Play() => playing = clip != null;
		public void Stop() => playing = false;
		public void Pause() => playing = false;
		/// <summary>
		/// An empty body in this stub: nothing plays and isPlaying is unchanged, whereas Unity
		/// plays the given clip once at the scaled volume without touching clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float length => clip != null ? clip.length : 0f;
	}

	// Keeps its named clips and which one plays; a played clip of known length stops playing after that length (at its speed).
	public class Animation : Behaviour
	{
		[NonSerialized] AnimationState playing;
		[NonSerialized] float playStart;
		System.Collections.Generic.List<AnimationState> states = new System.Collections.Generic.List<AnimationState>();
		public AnimationClip clip { get; set; }
		public AnimationState this[string name] => states.Find(s => s.name == name);
		public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, clip = clip });
		public bool isPlaying => playing != null && (playing.length <= 0 || playing.speed == 0 || Time.time < playStart + playing.length / Math.Abs(playing.speed));
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			var s = this[animation] ?? (clip != null && clip.name == animation ? new AnimationState { name = animation, clip = clip } : null);
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			playing = s; playStart = Time.time;
			return true;
		}
		public void Stop() => playing = null;
		public void Stop(string name) { if (playing?.name == name) playing = null; }
	}
}
