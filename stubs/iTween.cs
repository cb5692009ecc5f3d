// Stand-in for the iTween tweening library: each call adds a component to the target that eases one
// value over its time after its delay, then removes itself.
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only two of iTween's easing curves exist here.
	/// </summary>
	public enum EasingType { linear, easeOutQuad }

	enum Kind { Move, Scale, Color }

	Kind kind;
	float time, delay, elapsed;
	bool relative, begun;
	EasingType easing;
	Vector3 from, to;
	Color fromColor, toColor;

	static iTween Add(GameObject target, Kind kind, float time, float? delay, EasingType easing)
	{
		iTween tween = target.AddComponent(typeof(iTween)) as iTween;
		tween.kind = kind;
		tween.time = time;
		tween.delay = delay ?? 0f;
		tween.easing = easing;
		return tween;
	}

	/// <summary>
	/// Moves always ease out quadratically here, while iTween's default ease is easeOutExpo.
	/// </summary>
	public static void moveTo(GameObject target, float time, float? delay, Vector3 position) { Add(target, Kind.Move, time, delay, EasingType.easeOutQuad).to = position; }

	public static void moveBy(GameObject target, float time, float? delay, Vector3 amount)
	{
		iTween tween = Add(target, Kind.Move, time, delay, EasingType.easeOutQuad);
		tween.to = amount;
		tween.relative = true;
	}

	public static void scaleTo(GameObject target, float time, float? delay, Vector3 scale, EasingType easing) { Add(target, Kind.Scale, time, delay, easing).to = scale; }
	public static void colorTo(GameObject target, float time, float? delay, Color color) { Add(target, Kind.Color, time, delay, EasingType.linear).toColor = color; }

	public static void stop(GameObject target) { stop(target, null); }

	public static void stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents(typeof(iTween))) {
			if (type == null || tween.kind.ToString().ToLower() == type) Destroy(tween);
		}
	}

	void Update()
	{
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		if (!begun) {
			begun = true;
			from = kind == Kind.Scale ? transform.localScale : transform.position;
			if (relative) to = from + to;
			if (kind == Kind.Color && renderer != null) fromColor = renderer.material.color;
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = easing == EasingType.linear ? t : 1f - (1f - t) * (1f - t);
		if (kind == Kind.Move) transform.position = from + (to - from) * eased;
		else if (kind == Kind.Scale) transform.localScale = from + (to - from) * eased;
		else if (renderer != null) renderer.material.color = Color.Lerp(fromColor, toColor, eased);
		if (t >= 1f) Destroy(this);
	}
}
