using UnityEngine;

/// <summary>
/// A plain timer. Count adds scaled or unscaled frame time, VAL gives progress as time/length, DONE
/// reports that time has reached length, and a looping timer drops back to zero when it finishes.
/// </summary>
public class Cooldown
{
	float time;
	bool unscaled;
	bool looping;
	public bool LOOPING {get {return looping;}set {looping = value;}}
	
	float length = 1;
	public bool UNSCALED {get {return unscaled;} set {unscaled = value;}}
	public float LENGTH {get {return length;} set{length = value;}}
	public float TIME {get {return time;} set{time = value;}}
	public float VAL {get {return time/length;}}
	public bool DONE {get{return time >= length;}}
	
	public Cooldown(float length, bool looping = false)
	{
		// time is first set to length and then zeroed by Reset, so a new cooldown starts at 0, not
		// done.
		time = this.length = length;
		this.looping = looping;
		Reset(-1);
	}
	
	public void Count()
	{
		if (unscaled) time += Time.unscaledDeltaTime;
		else time += Time.deltaTime;
		
		if (time >= length && looping) Reset(-1);
	}
	
	public void Shuffle()
	{
		time = Random.Range(0, length);
	}
	
	public void Stop()
	{
		// Putting time one past length makes DONE true until the next Reset.
		time = length + 1;
	}
	
	public void Reset(float newtime = -1)
	{
		time = 0;
		// Only a positive newtime changes the length; the default -1 keeps it.
		if (newtime > 0) LENGTH = newtime;
	}
}
