/*
 * Makes per-frame oscillating rotation and scale offsets for one part, plus a sway that lags
 * behind movement; DAnimBrain.UpdateEverything reads ROTATION, SCALE and SCALEMOD. The sway keeps
 * a trailing point that eases toward the part's world position and turns the horizontal gap into
 * extra rotation.
 */
using UnityEngine;

public class DBrthng : MonoBehaviour {

	public float rotationIntensity;
	public float rotationSpeed = 1;
	public float scaleIntensity;
	public float scaleSpeed = 1;
	public float drunkIntensity = 1;
	public float drunkSpeed = 1;

	DAnimBrain anim;

	float sine;
	float rotation;
	float scale;

	public float ROTATION{get{return rotation;}}
	/// <summary>
	/// Multiplier form of scale; a scale of 0.05 gives 1.05.
	/// </summary>
	public float SCALEMOD{get{return 1 + scale;}}
	public float SCALE{get{return scale;}}

	float drunk;
	Vector2 draggingpos;
	Vector2 drunkDir;

	public Vector2 DRUNK{get{return drunkDir;}}

	void Start()
	{
		// A random large negative phase puts parts out of step with each other.
		sine = Random.Range(-9999f, -8888f);
		anim = GetComponent<DAnimBrain>();
		if(transform.parent != null){
			draggingpos = transform.parent.position;
		}
	}

	void Update()
	{
		sine += Time.deltaTime;

		// Slow envelope between 0.5 and 1.5 at a tenth of the speed, which varies the
		// oscillation's amplitude.
		float scaleMod = 1 + Mathf.Cos(sine*scaleSpeed*0.1f)*0.5f;
		scale = Mathf.Sin(sine*scaleSpeed)*scaleIntensity*scaleMod;

		scaleMod = 1 + Mathf.Cos(sine*rotationSpeed*0.1f)*0.5f;
		rotation = Mathf.Cos(sine*rotationSpeed)*rotationIntensity*scaleMod;

			Vector2 objpos = transform.parent.position;
			objpos += anim.POSITION;
			draggingpos = Vector2.Lerp(draggingpos, objpos, drunkSpeed*Time.deltaTime);

			// Vector from the part back to the trailing point, at one tenth of the gap.
			drunkDir = (draggingpos-objpos)*0.1f;

            float postob = Vector2.Angle(drunkDir, Vector2.one*anim.RTTN.anchorOffset*drunkDir.magnitude);

			// For drunkDir.x 0.01, intensity 1 and parent x scale 1, rotation drops about 0.57°; a
			// mirrored parent flips the sign.
			rotation -= drunkDir.x*drunkIntensity*Mathf.Rad2Deg*transform.parent.localScale.x;

			Debug.DrawRay(transform.position, new Vector3(drunkDir.x*drunkIntensity, 0, 0), Color.yellow);
	}
}
