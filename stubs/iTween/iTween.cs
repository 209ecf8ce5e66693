// Stand-in for iTween (an outside tweening asset, not available here). Each tween is an iTween
// component on the tweened object: linear over "time" seconds of (scaled, or with "ignoretimescale"
// unscaled) frame time after "delay"; "onupdate" gets each value, "oncomplete" runs once at the end
// (method names sent to their "...target" object or to the tweened one, "oncompleteparams" as
// argument); the component then removes itself.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Hashtable args;
	bool scale;
	object from, to;
	float elapsed;

	public static Hashtable Hash(params object[] pairs) {
		var table = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, true);
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, args, false);
	}

	public static void Stop(GameObject target) {
		foreach (var tween in target.GetComponents<iTween>()) {
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Hashtable args, bool scale) {
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.scale = scale;
		tween.elapsed = -Number("delay", args, 0f);
	}

	static float Number(string key, Hashtable args, float fallback) {
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	void Start() {
		if (scale) {
			Vector3 s = transform.localScale, end = args.ContainsKey("scale") ? (Vector3)args["scale"] : s;
			end = new Vector3(Number("x", args, end.x), Number("y", args, end.y), Number("z", args, end.z));
			from = s;
			to = end;
		} else {
			from = args["from"];
			to = args["to"];
		}
	}

	void Update() {
		bool unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < 0f) return;
		float time = Number("time", args, 1f);
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		if (scale) transform.localScale = Vector3.Lerp((Vector3)from, (Vector3)to, t);
		else Send("onupdate", "onupdatetarget", Color.Lerp((Color)from, (Color)to, t));
		if (t < 1f) return;
		Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
		enabled = false;
		Destroy(this);
	}

	void Send(string key, string targetKey, object value) {
		if (!(args[key] is string method)) return;
		var target = args[targetKey] as GameObject ?? gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
