/*
 * Keeps a tile snapped to whole-number local x and y with z 0, even in edit mode. It tints the
 * child sprite by role in priority order: start green, then end red, then important blue,
 * otherwise black. Multiplying a Color by 0.5 halves its alpha as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorTile : MonoBehaviour {

	public int x { get { return Mathf.RoundToInt(transform.localPosition.x); } }
	public int y { get { return Mathf.RoundToInt(transform.localPosition.y); } }
	public Vector2 position { get { return transform.position; } }


	public bool important;
	public bool startposition;
	public bool endposition;



	SpriteRenderer ren;
	public bool takeStep = true;

	void Update () {
		if (ren == null){
			ren = GetComponentInChildren<SpriteRenderer>();
		}
		transform.localPosition = new Vector3(Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y), 0);

		if (startposition){
			ren.color = Color.green*0.5f;
		} else if (endposition){
			ren.color = Color.red*0.5f;
		} else if (important){
			ren.color = Color.blue*0.5f;
		} else {
			ren.color = Color.black*0.5f;
		}
	}

	public void WasUsed(){
		Destroy(gameObject);
	}
}
