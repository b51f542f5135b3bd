//stand-in for iTween: ScaleTo at an even pace whatever the easing, and pausing the running tweens
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { easeOutElastic, easeInBack }
	static List<iTween> running = new List<iTween>();
	Vector3 from, to;
	float time, done;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>
	/// Only scale and time are read; keys such as delay or oncomplete, which iTween honours, have
	/// no effect here.
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween t = target.AddComponent<iTween>();
		t.from = target.transform.localScale;
		t.to = (Vector3)args["scale"];
		t.time = (float)args["time"];
		running.Add(t);
	}

	public static void Pause() { foreach (iTween t in running) t.enabled = false; }
	public static void Resume() { foreach (iTween t in running) t.enabled = true; }

	void Update() {
		done = Math.Min(done + Time.deltaTime, time);
		float k = done / time;
		gameObject.transform.localScale = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
		if (done == time) { enabled = false; running.Remove(this); }
	}
}
