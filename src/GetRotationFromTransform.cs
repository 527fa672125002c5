using UnityEngine;

public class GetRotationFromTransform : MonoBehaviour {

	SCON scon;

	// Use this for initialization
	void Start () {
		scon = GetComponentInChildren<SCON>();
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees to radians plus a quarter turn, so a zero transform angle maps to pi/2 on the
		// sprite container.
		float rot = transform.rotation.eulerAngles.z*0.0174539f +  Mathf.PI*0.5f;
		
		scon.SetRotationFully(rot);
	}
}
