/*
 * Hangs one spawned player head from the end of a tree limb on a thin string sprite and registers
 * it with DeathHeadPicking. Each frame a shared sine phase swings the string and the head
 * together. The head stays pinned while holdHead is set and is dropped once it ends up on the
 * player. DeathPickup hands the head to Death and removes the string and this component.
 */
using UnityEngine;

public class DeathTreeHead : MonoBehaviour {

	public Vector2 position;
	public PlayerHead head;
	public int index;
	DeathTreeLimb limb;
	SpriteRenderer ren;
	float length;
	float sine;
	public bool holdHead = true;

	void Start () {
		limb = GetComponent<DeathTreeLimb> ();
		// index picks the head from the spawner, and with no such head this component removes
		// itself.
		if (PlayerItemSpawner.inst.heads.Count > index) {
            head = PlayerItemSpawner.Spawn(transform.position, PlayerItemSpawner.inst.heads[index], true).GetComponent<PlayerHead>();
		}

		if (head != null) {
			head.item.physics.setAirRotation = false;
			// While hanging, the head has no weight and does not spin in the air.
			head.item.physics.SetWeight (0);

			length = Random.Range (0.75f, 1f);
			GameObject o = new GameObject ("string");
			o.transform.SetParent (transform);
			ren = o.AddComponent<SpriteRenderer> ();
			ren.sprite = Resources.Load<Sprite> ("sprites/white64");
			float width = 0.015625f;
			o.transform.localScale = new Vector3 (width, length);
			ren.sortingOrder = -10000;


			// A random phase makes heads sway out of step with each other.
			sine = Random.Range (-9999f, 8888f);

			DeathHeadPicking death = FindObjectOfType<DeathHeadPicking> ();
			if (death != null)
				death.heads.Add (this);
		} else {
			Destroy (this);
		}
	}
	

	void Update () {
		if (head == null) {
			// This component sits on the limb's own object, so losing the head removes the whole
			// limb.
			Destroy (gameObject);
		} else {
			position = head.transform.position;
			sine += Time.deltaTime * 1.5f;
			// The string swings ±20 degrees.
			float angle = Mathf.Sin (sine) * 20;
			ren.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, angle));
			ren.transform.position = limb.ENDPOSITION + new Vector2 (0, -(length * 0.5f)) + new Vector2 (Mathf.Sin (sine), 0) * length * 0.25f;
			head.scon.SetRotationTarget ((angle * 0.025f) + Mathf.PI * 0.5f, 0.2f);
			ren.color = limb.scon.GetColor (0) * 0.5f;
            if (head.item.ONPLAYER)
            {
                DropHead();
            }
			if (holdHead) {
				// The head sits 0.9 string lengths below the limb end. It swings up to half a
				// length sideways and bobs down by up to a quarter length.
				head.item.physics.POSITION = limb.ENDPOSITION + Vector2.down * length * 0.9f + new Vector2 (Mathf.Sin (sine) * 0.5f, -Mathf.Abs(Mathf.Cos (sine) * 0.25f)) * length;
				head.item.physics.VELOCITY = Vector2.zero;
			}
		}
	}
	void DropHead(){
        if(!head.item.ONPLAYER)
            head.item.physics.Activate();
        head.item.physics.setAirRotation = true;
		holdHead = false;
		Destroy (ren.gameObject);
		// Removing this component leaves a destroyed entry in DeathHeadPicking's list, which that
		// list's Update prunes.
		Destroy (this);
	}
	public PlayerHead DeathPickup(){
		// Physics is left as it is, since DeathHeadPicking pins the head to its carry point each
		// frame.
		holdHead = false;
		Destroy (ren.gameObject);
		Destroy (this);
		return head;
	}
}
