// Stand-in for the Unity engine's components, which are not rebuilt: physics bodies, cameras,
// animation, sound, textures and the immediate-mode GUI, with only the members that src/ calls.
// Collisions are not simulated: the host reports them. No renderer is rebuilt, so nothing is drawn.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum TextureFormat { RGB24, ARGB32 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// Only VelocityChange is used: the force is added to the velocity as it is.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + force;
		}

		// A body with its position frozen stays still; an unfrozen one falls under gravity.
		internal void Step(float deltaTime)
		{
			if ((constraints & RigidbodyConstraints.FreezePosition) != 0)
			{
				velocity = Vector3.zero;
				return;
			}
			if (useGravity)
				velocity = velocity + Physics.gravity * deltaTime;
			transform.position = transform.position + velocity * deltaTime;
		}
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
	}

	public class Camera : Component
	{
		public int eventMask = -1;
	}

	public class Animation : Component
	{
		// The name of the clip last queued.
		public string clip;

		public void PlayQueued(string animation)
		{
			clip = animation;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("Sound: " + clip.name);
		}

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("Sound: " + clip.name + (loop ? " (looping)" : ""));
		}

		public void Stop()
		{
			if (isPlaying)
				Console.WriteLine("Sound stopped: " + clip.name);
			isPlaying = false;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	// Holds its pixels, from the bottom row up as in Unity.
	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		public void Apply()
		{
		}

		// Reads the screen, which is blank as no renderer is rebuilt.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < source.height; y++)
				for (int x = 0; x < source.width; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				// A PNG starts at the top row.
				Color c = pixels[(height - 1 - i / width) * width + i % width];
				data[i * 4] = (byte)(c.r * 255);
				data[i * 4 + 1] = (byte)(c.g * 255);
				data[i * 4 + 2] = (byte)(c.b * 255);
				data[i * 4 + 3] = (byte)(c.a * 255);
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static Color backgroundColor;
		public static Matrix4x4 matrix;

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
		}
	}
}
