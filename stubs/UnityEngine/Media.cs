// Stand-in for Unity's art, sound and web request types. Art is a blank placeholder, a name only;
// there is no sound device, so a sound that plays is written as one line.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine {
	public class Material : Object {
		public Material (string name) {
			this.name = name;
		}
	}

	public class AudioClip : Object {
		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying;
		float level = 1;

		public float volume {
			get => level;
			set => level = Math.Clamp(value, 0, 1);
		}

		public void Play () {
			isPlaying = true;
			Console.WriteLine($"sound: {clip?.name} pitch {pitch:F2} volume {volume:F2}");
		}
	}

	/// <summary>
	/// An HTTP GET through HttpClient, which honours the machine's proxy setting. The request is
	/// made whole when the WWW is made, so the coroutine that yields it goes on the next frame.
	/// </summary>
	public class WWW {
		public bool isDone = true;
		public string text = "", error;

		public WWW (string url) {
			try {
				var answer = new HttpClient().GetAsync(url).Result;
				text = answer.Content.ReadAsStringAsync().Result;
				if (!answer.IsSuccessStatusCode)
					error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			} catch (Exception failure) {
				error = failure.GetBaseException().Message;
			}
		}

		public static string EscapeURL (string s) => WebUtility.UrlEncode(s);
	}
}
