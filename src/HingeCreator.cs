/*
 * On start, builds a chain of length links hanging downward one unit apart under this object; no
 * links are built when length is zero or less. Each link gets a rigidbody, a circle collider and a
 * hinge joint tied to the link above it, and draws a random idle sprite flipped vertically.
 */
using UnityEngine;

public class HingeCreator : MonoBehaviour {

	Rigidbody2D body;
	
	public int length = 10;
	
	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D>();
		GenChain();
	}
	
	void Update () {
	}
	
	private void GenChain(){
		Rigidbody2D prev = null;
		for(int i = 0; i < length; i++){
			GameObject prefab = new GameObject("link");
			prefab.transform.SetParent(transform);
			prefab.transform.localPosition = new Vector3(0f, -i);
			Rigidbody2D rby = prefab.AddComponent<Rigidbody2D>();
			CircleCollider2D cc = prefab.AddComponent<CircleCollider2D>();
			HingeJoint2D hj = prefab.AddComponent<HingeJoint2D>();
			SCON s = prefab.AddComponent<AnimationBrain>().SpriteContainer;
			cc.radius = 0.5f;
			rby.gravityScale = 0.3f;
			hj.connectedAnchor = new Vector2(0f, 0.5f);
			hj.anchor = new Vector2(0f, -0.5f);
			// The first link has no link above it, so it hinges on this object's own Rigidbody2D
			// at that body's origin, with a longer anchor offset than the half-unit ones used
			// between later links.
			if(i == 0){
				hj.connectedAnchor = new Vector2(0f, 0f);
				hj.anchor = new Vector2(0f, -1.28f);
			}
			hj.connectedBody = prev;
			if(prev == null){
				hj.connectedBody = body;
			}
			s.LoadSprites("bigsprites2");
			s.AddAnimation("idle", 20+Random.Range(0, 4)*6, 6, true);
			if(Random.Range(0, 100) < 50){
				s.SetScaleFully(-1f, -1f);
			}else{
				s.SetScaleFully(1f, -1f);
			}
			prev = rby;
		}
	}
}
