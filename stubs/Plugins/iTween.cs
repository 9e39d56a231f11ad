// Stand-in for the iTween animation plug-in: the calls the game makes (MoveTo with a position or a
// path, ValueTo of a colour, ScaleTo, FadeTo, Stop, Count, DrawPath), tweened linearly over game
// time by a component on the moved object, with the onupdate and oncomplete messages.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class iTween : MonoBehaviour
{
	private static List<iTween> running = new List<iTween>();

	private Hashtable args;
	private float time;
	private float elapsed;
	private System.Action<float> step;

	private static iTween Add(GameObject target, Hashtable args, float time, System.Action<float> step)
	{
		iTween tween = target.AddComponent(typeof(iTween)) as iTween;
		tween.args = args;
		tween.time = time;
		tween.step = step;
		running.Add(tween);
		return tween;
	}

	private static float Get(Hashtable args, string key, float value)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : value;
	}

	/// <summary>
	/// Moves along "path" (points in order, local with "islocal") or to "position", taking "time"
	/// seconds or the path length over "speed".
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Transform t = target.transform;
		Vector3[] points = args.Contains("path") ? (Vector3[])args["path"]
			: new Vector3[] {local ? t.localPosition : t.position, (Vector3)args["position"]};
		float length = 0;
		for(int i = 1; i < points.Length; i++)
			length += Vector3.Distance(points[i - 1], points[i]);
		float time = args.Contains("speed") ? length / Get(args, "speed", 1) : Get(args, "time", 1);
		Add(target, args, time, delegate(float f) {
			float along = f * length;
			Vector3 p = points[points.Length - 1];
			for(int i = 1; i < points.Length; i++)
			{
				float d = Vector3.Distance(points[i - 1], points[i]);
				if(along <= d && d > 0)
				{
					p = Vector3.Lerp(points[i - 1], points[i], along / d);
					break;
				}
				along -= d;
			}
			if(local)
				t.localPosition = p;
			else
				t.position = p;
		});
	}

	/// <summary>
	/// Tweens a colour from "from" to "to", sending each value as "onupdate" to "onupdatetarget".
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Color from = (Color)args["from"];
		Color to = (Color)args["to"];
		GameObject receiver = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
		Add(target, args, Get(args, "time", 1), delegate(float f) {
			if(receiver && args.Contains("onupdate"))
				receiver.SendMessage((string)args["onupdate"], Color.Lerp(from, to, f));
		});
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Transform t = target.transform;
		Vector3 from = t.localScale;
		Add(target, new Hashtable(), time, delegate(float f) { t.localScale = Vector3.Lerp(from, scale, f); });
	}

	/// <summary>
	/// Fades the alpha of every renderer's material under target.
	/// </summary>
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		List<Material> materials = new List<Material>();
		List<float> starts = new List<float>();
		foreach(Renderer r in target.GetComponentsInChildren(typeof(Renderer)))
		{
			materials.Add(r.material);
			starts.Add(r.material.color.a);
		}
		Add(target, new Hashtable(), time, delegate(float f) {
			for(int i = 0; i < materials.Count; i++)
			{
				Color c = materials[i].color;
				c.a = Mathf.Lerp(starts[i], alpha, f);
				materials[i].color = c;
			}
		});
	}

	public static void Stop(GameObject target)
	{
		foreach(iTween tween in target.GetComponents(typeof(iTween)))
			tween.Finish(false);
	}

	public static int Count()
	{
		return running.Count;
	}

	public static void DrawPath(Vector3[] path)
	{
	}

	public virtual void Update()
	{
		elapsed += Time.deltaTime;
		step(time > 0 ? Mathf.Min(elapsed / time, 1) : 1);
		if(elapsed >= time)
			Finish(true);
	}

	private void Finish(bool complete)
	{
		running.Remove(this);
		enabled = false;
		Destroy(this);
		if(complete && args.Contains("oncomplete"))
		{
			GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			receiver.SendMessage((string)args["oncomplete"]);
		}
	}

	public virtual void OnDestroy()
	{
		running.Remove(this);
	}
}
