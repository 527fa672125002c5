/*
 * Gives a creature a squash-and-stretch reaction to music and an explosive death. Start wires up
 * animation, a SoundReaction that pauses with the game, a death handler on LifeShit and a sound
 * bank. Each Update turns the reaction's shaking into scale targets and music notes, tilts the
 * sprite to match any altar surface below, and adds a steady breathing motion. ListenTo picks
 * which stem source drives the reaction.
 */
using UnityEngine;

public class DeathGrammo : MonoBehaviour {

	SoundEffectsBank sfx;
	SoundReaction sr;
	SCON scon;
	PlatformerBrain plat;
	float wobble;
	public LayerMask altarLayer;

	void Start(){
		plat = GetComponent<PlatformerBrain> ();
		scon = GetComponentInChildren<SCON> ();
		scon.AddAnimation ("idle", 24, 6, true);

		scon.SetSpritePositions (new Vector2 (0, 0.5f));

		sr = gameObject.AddComponent <SoundReaction> ();
		sr.PauseWithGame (true);
		// Needs a LifeShit component on the same object, or Start throws before the sound bank is
		// added.
		GetComponent<LifeShit> ().OnDeath += OnDeath;

		sfx = gameObject.AddComponent<SoundEffectsBank>();

	}
	public void ListenTo(int i){
		sr.ListenTo (StemHandler.GetSource (i));
	}

    bool noted = false;
	void Update(){
        Vector2 shake = sr.Shaking();
        if (shake.magnitude > 0.1f)
        {
            // noted allows one note per burst: it stays true while shaking is above 0.1 and resets
            // only once shaking drops back.
            if(!noted)
                DPrtcls.Spawn(DPrtcls.Type.musicnote, transform.position + Vector3.up, scon, Random.insideUnitCircle + Vector2.up * 2f);
            scon.SetScaleTarget(1f + shake.x * 0.5f, 1f + shake.y * 0.3f);
            noted = true;
        }
        else
        {
            noted = false;
            scon.SetScaleTarget(1f, 1f);
        }
        // Probes only one unit down and only altarLayer, so the tilt happens just when standing on
        // an altar.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 1, altarLayer);
        if (hit.collider)
        {
            Vector2 norm = hit.normal;
            Debug.DrawRay(hit.point, norm);
            scon.SetRotationFully(norm);
        }
        scon.SetScale(1f + sr.Cos(1f) * 0.075f, 1f + sr.Sine(1.1523132f) * 0.05f);


        float wt = scon.Scale.y;
        // The sprite offset follows the square of the vertical scale, e.g. scale.y 1.05 gives 0.5
        // × 1.1025 ≈ 0.551.
        scon.SetSpritePositions(new Vector2(0f, 0.5f * (wt * wt)));
        wobble = Mathf.Lerp(wobble, 0f, 6f * Time.deltaTime);
	}
	void Bop(float amount = 0.2f){
		if (wobble < amount)
			wobble = amount;
	}

	void OnDeath(){
		for (int i = 0; i < 3; i++) {
			ParticleBank.SPAWN.MusicNote (scon, Random.Range (25f, 40f));
		}
		DPrtcls.Spawn (10, DPrtcls.Type.blood, transform.position, scon, Vector2.up * 10f);
		DPrtcls.Spawn(DPrtcls.Type.bigexplosion, transform.position, scon);
		Death d = FindObjectOfType<Death> ();
		if (d != null)
			d.Feel ("angry");
		sfx.GrammoExploding ();


		StemHandler.Nothing (-1);
		// Stems are switched only when a Death exists, while Nothing(-1) runs either way.
		if (d != null) {
			StemHandler.Deactivate (0);
			StemHandler.Activate (3);
		}
	}

}
