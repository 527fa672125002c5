/*
 * Empty MonoBehaviour with no behaviour of its own.
 */
using UnityEngine;

public class SurfaceLineParent : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
