// Stand-ins for the NGUI widgets and the Android ad plug-in that the game's scripts use: the
// members they call, with no drawing and no ad network.
using System;
using UnityEngine;

public class UILabel {
	public string text = "";
}

public class UIButton : MonoBehaviour { }

public class UIScrollView : MonoBehaviour {
	Vector3 startPosition;

	void Awake () {
		startPosition = transform.localPosition;
	}

	public void ResetPosition () {
		transform.localPosition = startPosition;
	}
}

public class SA_Singleton<T> where T : class, new() {
	static T made;

	public static T instance => made ??= new T();
}

public class AndroidAdMobController {
	public void ShowInterstitialAd () {
		Console.WriteLine("ad: an interstitial would show now");
	}
}
