// Stand-in for Unity's physics, camera and renderer: no physics engine, but a plain step that lets
// bodies fall, land on top of solid boxes and send the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1;

		/// <summary>
		/// Force over one physics step of 0.02 s, Unity's default mode.
		/// </summary>
		public void AddForce (Vector3 force) {
			velocity = velocity + force * (0.02f / mass);
		}

		public void AddTorque (Vector3 torque) {
			angularVelocity = angularVelocity + torque * (0.02f / mass);
		}
	}

	/// <summary>
	/// A box the size of its object's scale, not turned.
	/// </summary>
	public class Collider : Component {
		public bool isTrigger;

		internal bool Overlaps (Collider other, float margin) {
			Vector3 gap = transform.position - other.transform.position, reach = (transform.localScale + other.transform.localScale) * 0.5f;
			return Math.Abs(gap.x) < reach.x + margin && Math.Abs(gap.y) < reach.y + margin && Math.Abs(gap.z) < reach.z + margin;
		}
	}

	public class BoxCollider : Collider { }

	public class Collision {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public record struct Ray (Vector3 origin, Vector3 direction);

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// The nearest box under a ray that looks along +z.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			var box = Engine.Live<Collider>().Where(c => Math.Abs(c.transform.position.x - ray.origin.x) < c.transform.localScale.x / 2 && Math.Abs(c.transform.position.y - ray.origin.y) < c.transform.localScale.y / 2)
				.OrderBy(c => c.transform.position.z - c.transform.localScale.z / 2).FirstOrDefault();
			hit = new RaycastHit { transform = box?.transform };
			return box != null;
		}

		/// <summary>
		/// Gravity and velocity move each body; a body that runs into a solid box stops on top of
		/// it. Boxes that start touching send OnCollisionEnter, or OnTriggerEnter where one is a
		/// trigger, to both objects.
		/// </summary>
		internal static void Step () {
			float step = Time.deltaTime;
			var boxes = Engine.Live<Collider>();
			foreach (var box in boxes) {
				var body = box.rigidbody;
				if (body == null)
					continue;
				body.velocity = body.velocity + new Vector3(0, -9.81f * step, 0);
				box.transform.position = box.transform.position + body.velocity * step;
				foreach (var other in boxes)
					if (other != box && !other.isTrigger && !box.isTrigger && box.Overlaps(other, 0)) {
						var at = box.transform.position;
						box.transform.position = new Vector3(at.x, other.transform.position.y + (other.transform.localScale.y + box.transform.localScale.y) / 2, at.z);
						body.velocity = body.angularVelocity = Vector3.zero;
					}
			}
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					Collider a = boxes[i], b = boxes[j];
					if ((a.rigidbody != null || b.rigidbody != null) && a.Overlaps(b, 0.01f)) {
						touching.Add((a, b));
						if (!contacts.Contains((a, b))) {
							Touch(a, b);
							Touch(b, a);
						}
					}
				}
			contacts = touching;
		}

		static void Touch (Collider box, Collider other) {
			if (box.isTrigger || other.isTrigger)
				box.gameObject.Send("OnTriggerEnter", other);
			else
				box.gameObject.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
		}
	}

	/// <summary>
	/// An orthographic camera looking along +z.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

		float halfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint (Vector3 point) {
			var at = transform.position;
			return new Vector3(at.x + (point.x / Screen.width * 2 - 1) * halfWidth, at.y + (point.y / Screen.height * 2 - 1) * orthographicSize, at.z + point.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 point) {
			var at = transform.position;
			return new Vector3(((point.x - at.x) / halfWidth + 1) * Screen.width / 2, ((point.y - at.y) / orthographicSize + 1) * Screen.height / 2, point.z - at.z);
		}

		public Ray ScreenPointToRay (Vector3 point) => new Ray(ScreenToWorldPoint(point), Vector3.forward);
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;

		/// <summary>
		/// True while the object lies inside the main camera's view.
		/// </summary>
		public bool isVisible {
			get {
				var seen = Camera.main.WorldToScreenPoint(transform.position);
				return seen.x >= 0 && seen.x <= Screen.width && seen.y >= 0 && seen.y <= Screen.height;
			}
		}
	}
}
