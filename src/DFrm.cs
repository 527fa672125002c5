using UnityEngine;

/// <summary>
/// Class for generating sprites into a two-dimensional sprite animation.
/// </summary>
public class  DFrm
{

	/// <summary>
	/// The exposure is the delay between changeing to the next frame in order to create an animation. 
	/// Given in seconds.
	/// </summary>
	public float exposure = 0.06f;

	/// <summary>
	/// The sprite.
	/// </summary>
	public Sprite sprite;

	/// <summary>
	/// Initializes a new instance of the DFrm class.
	/// </summary>
	public DFrm(Sprite sprite)
	{
		this.sprite = sprite;
	}

	public bool lastFrame;
}
