/*
 * Root of a rig. Awake caches the active DAnimBrain parts beneath it and can randomise the z
 * rotation. Each Make overload runs one action on every part whose name contains an id. The action
 * methods return false, which Make ignores; the bool return lets them be passed as Func delegates.
 * COLOR comes from IndependentFlickerColor, and every part copies it each frame.
 */
using UnityEngine;

public class DAnimContainer : MonoBehaviour {


	IndependentFlickerColor flicker;

	public Color COLOR{get{return flicker.COLOR;}}

	public Vector2 POSITION{get{return transform.position;}}

	/// <summary>
	/// A negative x scale means mirrored and gives -1; a zero scale also counts as -1.
	/// </summary>
	public int LOOKDIR{get{return transform.localScale.x > 0 ? 1 : -1;}}

	DAnimBrain[] parts;

	public DAnimBrain[] PARTS{get{return parts;}}

	public bool randomRotation;

	void Awake()
	{
		parts = GetComponentsInChildren<DAnimBrain>();

		if(randomRotation)
			transform.rotation = Quaternion.Euler(new Vector3(0,0, Random.Range(0f, 360f)));

		flicker = GetComponent<IndependentFlickerColor>();
	}

	void Update()
	{
		
	}

	public bool Wiggle(DAnimBrain a, Vector2 v)
	{
		a.WBBL.Wiggle(v.x, v.y);
		return false;
	}

	public bool Wobble(DAnimBrain a, Vector2 v)
	{
		a.WBBL.Wobble(v.x, v.y);
		return false;
	}

	/// <summary>
	/// After the new target is set, a 0.2 wobble animates the change.
	/// </summary>
	public bool SetScale(DAnimBrain a, Vector2 s)
	{
		a.WBBL.SCALETARGET = s;
		a.WBBL.Wobble(0.2f, 0.2f);
		return false;
	}

	public bool LookAt(DAnimBrain a, Vector2 pos)
	{
		a.RTTN.LookAt(pos);
		return false;
	}

	public bool LoadAnim(DAnimBrain a, string name, int startFrame)
	{
		a.LoadAnimation(name, startFrame);
		return false;
	}
	public bool LoadAnim(DAnimBrain a, string name)
	{
		a.LoadAnimation(name, -1);
		return false;
	}
	public bool SetSortingOrder(DAnimBrain a, int so)
	{
		a.SRTORDR.VALUE = so;
		return false;
	}
	/// <summary>
	/// For example Make("arm", LoadAnim, "wave") calls LoadAnim(part, "wave") on each part whose
	/// name contains "arm".
	/// </summary>
	public void Make(string id, System.Func<DAnimBrain, bool> func)
	{
		foreach(DAnimBrain d in parts)
		{
			if(d.Is(id))
				func(d);
		}
	}
	public void Make(string id, System.Func<DAnimBrain, int, bool> func, int i)
	{
		foreach(DAnimBrain d in parts)
		{
			if(d.Is(id))
				func(d, i);
		}
	}
	public void Make(string id, System.Func<DAnimBrain, Vector2, bool> func, Vector2 v)
	{
		foreach(DAnimBrain d in parts)
		{
			if(d.Is(id))
				func(d, v);
		}
	}

	public void Make(string id, System.Func<DAnimBrain, string, bool> func, string name)
	{
		foreach(DAnimBrain d in parts)
		{
			if(d.Is(id))
				func(d, name);
		}
	}
	public void Make(string id, System.Func<DAnimBrain, string, int, bool> func, string name, int i)
	{
		foreach(DAnimBrain d in parts)
		{
			if(d.Is(id))
				func(d, name, i);
		}
	}
}
