// Stands in for the Unity engine: built-in components and assets (no rendering, no sound).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The active, enabled camera tagged MainCamera.
		public static Camera main { get { return Engine.MainCamera(); } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Renderer : Behaviour
	{
		public Bounds bounds;
	}

	public class Collider : Behaviour { }

	// A sphere of radius at its object's position; overlaps begin OnTriggerEnter (see Engine).
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool mute, loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
}
