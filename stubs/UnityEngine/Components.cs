// stand-in for unity's physics, rendering and sound: no gravity, no collision geometry, nothing drawn or heard
using System;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Pixel = System.Numerics.Vector4;

namespace UnityEngine {

	public enum ForceMode { Force, Impulse, VelocityChange }
	public enum RigidbodyConstraints { FreezePosition = 14 }

	// moves by its velocity each physics step
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 position => transform.position;

		public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force) =>
			velocity += _mode == ForceMode.VelocityChange ? _force : _force * (_mode == ForceMode.Impulse ? 1 : Time.deltaTime);

		public void AddTorque(Vector3 _torque) => angularVelocity += _torque * Time.deltaTime;

		internal void Step() {
			if (isKinematic || constraints == RigidbodyConstraints.FreezePosition) {
				return;
			}
			velocity *= Mathf.Clamp(1 - drag * Time.deltaTime, 0, 1);
			transform.position += velocity * Time.deltaTime;
			transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * Time.deltaTime)) * transform.rotation;
		}
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }
	public class MeshCollider : Collider {
		public bool convex;
	}

	public class Collision {
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Collider otherCollider;
	}

	public struct LayerMask { }

	public struct RaycastHit {
		public Vector3 normal;
	}

	// there is no collision geometry, so nothing is ever hit
	public static class Physics {
		public static bool CheckSphere(Vector3 _position, float _radius, LayerMask _mask) => false;

		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _distance, LayerMask _mask) {
			_hit = default;
			return false;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public void Play() { }
	}

	public class ParticleSystem : Component { }
	public class Sprite : Object { }

	public class Material : Object {
		public void SetInt(string _name, int _value) { }
	}

	public enum TextureFormat { ARGB32 }
	public enum RenderTextureFormat { ARGB32 }

	public class Texture : Object {
		public int width, height;
		internal Pixel[] pixels;

		protected Texture(int _width, int _height) {
			width = _width;
			height = _height;
			pixels = new Pixel[_width * _height];
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		public int antiAliasing;
		public bool autoGenerateMips;
		public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format = RenderTextureFormat.ARGB32) : base(_width, _height) { }
	}

	public class Texture2D : Texture {
		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain) : base(_width, _height) { }

		// from the active render texture
		public void ReadPixels(Rect _source, int _x, int _y) {
			RenderTexture source = RenderTexture.active;
			for (int y = 0; y < _source.height; y++) {
				for (int x = 0; x < _source.width; x++) {
					pixels[(_y + y) * width + _x + x] = source.pixels[((int)_source.y + y) * source.width + (int)_source.x + x];
				}
			}
		}

		public void Apply() { }

		// rows go bottom up
		public byte[] EncodeToPNG() {
			using Image<Rgba32> image = new Image<Rgba32>(width, height);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					image[x, height - 1 - y] = new Rgba32(pixels[y * width + x]);
				}
			}
			MemoryStream stream = new MemoryStream();
			image.SaveAsPng(stream);
			return stream.ToArray();
		}
	}

	public static class Graphics {
		// averages the source down to the target's size
		public static void Blit(Texture _source, RenderTexture _target, Material _material) {
			// The material is ignored here and only a box average is taken, whereas Unity draws
			// the source through the material's shader.
			int sx = _source.width / _target.width, sy = _source.height / _target.height;
			for (int y = 0; y < _target.height; y++) {
				for (int x = 0; x < _target.width; x++) {
					Pixel sum = Pixel.Zero;
					for (int j = 0; j < sy; j++) {
						for (int i = 0; i < sx; i++) {
							sum += _source.pixels[(y * sy + j) * _source.width + x * sx + i];
						}
					}
					_target.pixels[y * _target.width + x] = sum / (sx * sy);
				}
			}
		}
	}

	public class Camera : Behaviour {
		/// <summary>
		/// Screen size and field of view are fixed here, whereas Unity takes both from the camera
		/// and its viewport.
		/// </summary>
		private const int width = 1920, height = 1080;
		private const float fieldOfView = 60;
		public RenderTexture targetTexture;

		public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

		// draws no geometry: the target is filled with the background colour
		public void Render() => Array.Fill(targetTexture.pixels, new Pixel(.19f, .3f, .47f, 1));

		public Vector3 WorldToScreenPoint(Vector3 _position) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
			float scale = height / 2 / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) / p.z;
			return new Vector3(width / 2 + p.x * scale, height / 2 + p.y * scale, p.z);
		}
	}

}
