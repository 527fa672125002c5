/*
 * Produces a slowly wandering direction vector: two phases advance at rates that drift toward
 * random targets in 0.8–1.2, and DIR eases toward a vector built from their sine and cosine.
 */
using UnityEngine;

public class RanDir : MonoBehaviour {
	public bool circular;
	Vector2 dir;
	float angle;
	float s, c; //SIN COS mods go
	float sm, cm, smt, cmt; //SIN COS MODIFIERS
	float spd;
	bool paused;
	public bool unscaledByTime;

	public Vector2 DIR{
		get{
			return dir;
		}
	}

	public bool PAUSED{
		get{
			return paused;
		}
	}

	void Awake () {
		s = Random.Range(8f, 10f)*Mathf.PI;
		c = Random.Range(8f, 10f)*Mathf.PI;
		sm = ModTarget();
		cm = ModTarget();
		smt = ModTarget();
		cmt = ModTarget();
		spd = 1;
		dir = Vector2.zero;
	}
	
	void Update () {
		if(!paused){
			float spd = this.spd;
			if(unscaledByTime){
				spd*=Time.unscaledDeltaTime;
			}else{
				spd*=Time.deltaTime;
			}
			s+=spd*sm;
			c+=spd*cm;
			sm = Mathf.Lerp(sm, smt, spd);
			cm = Mathf.Lerp(cm, cmt, spd);
			// Phases start between 8π and 10π; passing 10π steps them back by 2π, which leaves
			// sine and cosine unchanged, and picks a new rate target.
			if(s>Mathf.PI*10){
				s-=Mathf.PI*2;
				smt = ModTarget();
			}
			if(c>Mathf.PI*10){
				c-=Mathf.PI*2;
				cmt = ModTarget();
			}
			Vector2 dir = Vector2.zero;
			if(circular){
				float ang2 = c+s;
				// The length is 0.5+0.5·sin(s), so it stays between 0 and 1.
				dir = new Vector2(Mathf.Cos(ang2), Mathf.Sin(ang2))*(0.5f+Mathf.Sin(s)*0.5f);
			}else{
				dir = new Vector2(Mathf.Sin(c), Mathf.Cos(s));
				if(dir.sqrMagnitude>1){
					dir.Normalize();
				}
			}
			if(unscaledByTime){
				// Eases faster the longer the raw vector is, so a near-zero raw vector barely
				// moves DIR.
				this.dir = Vector2.Lerp(this.dir, dir, dir.magnitude*6*Time.unscaledDeltaTime);
			}else{
				this.dir = Vector2.Lerp(this.dir, dir, dir.magnitude*6*Time.deltaTime);
			}
		}
	}

	float ModTarget(){
		return Random.Range(0.8f, 1.2f);
	}

	public void SetSpeed(float v){
		spd = v;
	}

	public Vector2 Dir(float xmod, float ymod = 1){
		return new Vector2(this.DIR.x*xmod, this.DIR.y*ymod);
	}
}
