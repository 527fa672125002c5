/*
 * While a target is set, eases a tracked point toward it each frame and turns every container part
 * with DRttn.RotateTowards, using the vector from that point to the part. It also passes each part
 * the colour from a child SCON's GetColor(0), or white when none is found.
 */
using UnityEngine;

public class DTentacle : MonoBehaviour {

	DAnimContainer container;
	public Transform target;
	Vector2 targetpos;

	SCON scon;

	void Start()
	{
		container = GetComponent<DAnimContainer>();
		scon = GetComponentInChildren<SCON>();
	}

	void Update()
	{
		if(target !=null)
		{
            // Factor 3 × deltaTime; the tracked point starts at the origin.
            targetpos = Vector2.Lerp(targetpos, target.position, 3 * Time.deltaTime);
			float angleMod = 1;

			float angleStep = 1.0f/container.PARTS.Length;

            Color c = Color.white;
            if (scon != null)
            {
                c = scon.GetColor(0);
            }

			foreach(DAnimBrain anim in container.PARTS)
			{
				Vector2 offset = anim.RTTN.IDLEOFFSET;

				Vector2 horizontalDir = new Vector2(anim.transform.position.x, anim.transform.position.y) - targetpos;

				anim.RTTN.RotateTowards(horizontalDir);

				angleMod -= angleStep;

                anim.SetColor(c);
			}
		}      
	}
}
