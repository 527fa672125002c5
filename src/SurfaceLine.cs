/*
 * Animates one decorative tile sprite that grows into place when a light reaches it and shrinks
 * away after the light leaves. Setup scatters the sprite around its parent surface, records its
 * resting scale, position and rotation, and starts it invisible. GetLight points the targets at
 * that resting pose, and KillSurLine sends them back to zero scale at a random offset. UpdateLine,
 * called each frame by the owner, eases the current state toward the targets at per-line random
 * rates and adds a sine wobble and a combo-driven drift. Update rechecks light distances every few
 * frames, which decides when the line should die.
 */
using UnityEngine;
using System.Collections.Generic;


public class SurfaceLine : MonoBehaviour 
{
	/// <summary>
	/// Shared by every line, so all spawned sprites sit under one "LineContainer" object, created
	/// by the first Setup that finds it null.
	/// </summary>
	private static GameObject linecontainer;

    //vars
    private SpriteRenderer ren;
    private Vector3 basescale;
	public Vector2 baseposition;
    private float baserotation;
    private RanDir randir;
    private Color linecolor;
	public int index;
	/// <summary>
	/// GetLight sets this to 0.1 seconds; SHOULDDIE needs it at or below zero.
	/// </summary>
	private float dietimer;

	//state variables (animated)
	private Vector2 scale;
	/// <summary>
	/// Each z value is a per-line lerp rate drawn from 10 to 30 in Setup, so lines settle at
	/// different speeds.
	/// </summary>
	private float scalez;
	public Vector2 position;
	private float posz;
	private float rotation;
	private float rotz;
	private Color color;
	private float colz;

	//target variables (based on state and animated toward)
	private Vector3 scaletarget;
	public Vector3 positiontarget;
	private float rotationtarget;

	//additional
	private Vector2 normal;
	public bool alive;
	public bool SHOULDUPDATE {
		get { return true; }
	}
	public bool SHOULDDIE {
		// True only while the line is lit, its timer has run out and no registered light is
		// flagged as in range.
		get { return alive && dietimer <= 0 && lightSourcesFlags.Contains(true) == false; }
	}
	public bool DEAD {
		get { return !alive; }
	}
	public bool onlycolor;
	private bool iswall;
	private int lightUpdateTimer;
	private float childpush = 1;

	void Awake ()
    {
        linecolor = LevelSettings.SETTINGS.tileColor;
        randir = gameObject.AddComponent<RanDir>();
        randir.SetSpeed(0);
    }

    /// <summary>
    /// Must run before Setup, which reads iswall and sets the renderer's colour and sorting order.
    /// </summary>
    public void LoadSprite(bool wall)
    {
        iswall = wall;
        ren = gameObject.AddComponent<SpriteRenderer>();
        ren.sprite = LevelSettings.SETTINGS.RandomTileSprite(iswall);
    }
	
	public void Setup(SurfaceBrain parent, int index, bool constantTile)
    {
		normal = parent.surfacenormal;
		this.index = index;
		onlycolor = constantTile;
		if (linecontainer == null) {
			linecontainer = new GameObject("LineContainer");
		}
        transform.parent = linecontainer.transform;
		transform.localRotation = parent.transform.rotation;
		transform.localPosition = parent.transform.position;
		transform.localScale = parent.transform.localScale;
		// Deeper lines (higher index) scatter further: index 0 gives 0.1 and index 3 gives 1.0,
		// which scales the offset, size range and tilt below.
		float floatydepth = 0.1f + (float)index * 0.3f;
		Vector2 barrelpos = (Random.insideUnitCircle - parent.surfacenormal) * 0.25f * floatydepth - parent.surfacenormal * childpush * floatydepth * 0.25f;
		transform.position += new Vector3(barrelpos.x, barrelpos.y);
        // For example, index 3 gives floatydepth 1.0, so the scale is between 0.75 and 1.25 and
        // the tilt is up to 15 degrees either way.
        float barreled = Random.Range(1f - 0.25f * floatydepth, 1f + 0.25f * floatydepth);
        transform.localScale = new Vector3(barreled, barreled);
        transform.Rotate(0f, 0f, Random.Range(-15f, 15f) * floatydepth);
		basescale = transform.localScale;
		// y copies x so the resting sprite is uniformly scaled before the flips below mirror it
		// against the surface normal. Floor sprites are also randomly mirrored horizontally.
		basescale.y = basescale.x;
        if (iswall && parent.normal.x < 0) {
            basescale.y *= -1;
        }
        if (!iswall && parent.normal.y < 0) {
            basescale.y *= -1;
        }
        if (!iswall && Random.Range(0,100) < 50) {
            basescale.x *= -1;
        }
        baseposition = transform.position;
        baserotation = transform.rotation.eulerAngles.z;
		
		//starting state (invisible, offset)
		transform.localScale = new Vector3(0,0,1);
		scale = transform.localScale;
		position = baseposition + Random.insideUnitCircle - parent.surfacenormal;
		rotation = Random.Range(-70,70);
		
        float zi = 10;
        float zn = 30;
		scalez = Random.Range(zi,zn);
		posz = Random.Range(zi,zn);
		rotz = Random.Range(zi,zn);
		colz = Random.Range(zi,zn);
		
		ren.color = linecolor;
		//set target (initially offscreen, offset)
		scaletarget = Vector2.zero;
		positiontarget = position + Random.insideUnitCircle;
		rotationtarget = rotation + Random.Range(-90,90);
		
		// Higher indices draw further back, and the random spread of 1 to 499 breaks ties between
		// overlapping sprites.
		ren.sortingOrder = -1000 - index + 1-  Random.Range(1,500);

		// Starting the wave phase at a random large negative value keeps different lines from
		// wobbling in step.
		sine = Random.Range(-9999,-8888);
	}
	
	public void KillSurLine()
    {
		// Only a lit line is sent away, so repeated calls don't keep picking new exit targets.
		if (alive)
        {
			scaletarget = Vector2.zero;
			positiontarget = position + Random.insideUnitCircle;
			rotationtarget = rotation + Random.Range(-90,90);
            alive = false;
		}
	}
	
	void Update()
	{
		if (!SHOULDDIE) { dietimer -= Time.deltaTime; }
		
		// When unlit, constant-colour tiles fade toward the tile colour for their index with no
		// light involved.
		if (onlycolor && !alive) {
            ren.color = Color.Lerp(ren.color, LevelSettings.TileColor(index, linecolor), 4f*Time.deltaTime);
        }

		// Counts frames, so light distances are rechecked every 2 to 5 frames instead of every
		// frame.
		lightUpdateTimer--;
		if (!lightsAlwaysOn && lightUpdateTimer < 0) {
			AreLightsInRadius();
			lightUpdateTimer = Random.Range(2, 6);
		}
	}

	/// <summary>
	/// When set, distance checks stop and the flags stay as GetLight last left them.
	/// </summary>
	public static bool lightsAlwaysOn = false;
	/// <summary>
	/// Runs parallel to lightSources: entry i says whether light i currently reaches this line.
	/// </summary>
	private List<bool> lightSourcesFlags = new List<bool>();
	public List<LineLight> lightSources = new List<LineLight>();
	/// <summary>
	/// Looks up the light by instance ID. A known light has its flag set again, and a new one is
	/// appended with its flag true. An unlit line is switched on by pointing its targets at the
	/// resting pose, and the die timer is reset in both cases.
	/// </summary>
	public void GetLight(LineLight l) {
		int i = 0;
		bool register = false;
		for (; i < lightSources.Count; i++) {
			if (lightSources[i].GetInstanceID() == l.GetInstanceID()) {
				register = true;
				break;
			}
		}
		if (register) {
			lightSourcesFlags[i] = true;
		} else {
			lightSources.Add(l);
			lightSourcesFlags.Add(true);
		}
		if (!alive) {
			alive = true;
			scaletarget = basescale;
			positiontarget = baseposition;
			rotationtarget = baserotation;
		}
		dietimer = 0.1f;
    }

	private void AreLightsInRadius() {
		// Skipped while dietimer is still non-negative, so a freshly touched line keeps its flags
		// for that moment.
		if (lightSourcesFlags.Count > 0 && dietimer < 0) {
			int count = lightSourcesFlags.Count;
			for (int i = 0; i < count; i++) {
				// Destroyed lights compare equal to null in Unity. Removing them from both lists
				// and stepping i and count back keeps the lists aligned and visits the element
				// that shifted into slot i.
				if (lightSources[i] == null) {
					lightSources.RemoveAt(i);
					lightSourcesFlags.RemoveAt(i);
					i--;
					count--;
					continue;
				}
				Vector2 lp = baseposition;
				Vector2 sp = lightSources[i].transform.position;
				// Deeper lines need the light closer: with RADIUS 3, index 0 is reached within 4
				// units and index 3 within 1.75.
				float maxRadius = lightSources[i].RADIUS + 1 - (float)index*0.75f;
				if ((sp-lp).sqrMagnitude > maxRadius * maxRadius) {
					lightSourcesFlags[i] = false;
				} else {
					lightSourcesFlags[i] = true;
				}
			}
		}
	}


    /// <summary>
    /// Folds every flagged light with a visible colour into the renderer colour, in list order, and
    /// unflags a fully transparent light instead. Constant-colour tiles ease toward the lit colour,
    /// while others take LevelSettings.TileColor's blend with the colour so far.
    /// </summary>
    private void UpdateColor()
	{
        Color c = ren.color;
		for (int i = 0; i < lightSources.Count; i++) {
			if (lightSourcesFlags[i]) {
				if (lightSources[i].lightcolor.a > 0) {
					Color origC = c;
					Color tarC = lightSources[i].lightcolor;
					if (onlycolor) {
						c = Color.Lerp (c, LevelSettings.TileColor (index, tarC), 4f * Time.deltaTime);
					} else {
						c = LevelSettings.TileColor (index, tarC, origC);
					}
				} else {
					lightSourcesFlags [i] = false;
				}
			}
		}
        ren.color = c;
	}
	
	float sine = 0;
	float combomod = 0;
	public void UpdateLine()
	{
        UpdateColor();

		//smooz sinus wave around pos
		Vector3 movepos = Vector3.zero;
        float dist = 0.05f;
        if (LevelSettings.SETTINGS.tileSet == LevelSettings.TileSet.Poop) {
            dist = 0.1f;
        }
		sine += Time.deltaTime;
		// Slightly different frequencies on x and y trace a slowly shifting loop rather than a
		// fixed circle.
		movepos = new Vector3(Mathf.Sin(sine*0.94124f), Mathf.Cos(sine)) * dist;
		
		scale = Vector2.Lerp(scale, scaletarget, scalez * Time.deltaTime);
	    transform.localScale = scale;
	    
		// The wobble is added to the target rather than the state, so the same lerp smooths it.
		position = Vector2.Lerp(position, (Vector2)(positiontarget + movepos), posz * Time.deltaTime);
        float comboEffectAmount = 0;
        if (StateSaver.COMBO != null) {
            randir.SetSpeed(StateSaver.COMBO.CURRENT*0.25f);
            comboEffectAmount = StateSaver.COMBO.CURRENT*0.5f;
            // Eases toward 0.0005 per combo point plus 0.02 per tier; for example, combo 100 in
            // tier 2 gives 0.09.
            combomod = Mathf.Lerp(combomod, StateSaver.COMBO.CURRENT * 0.0005f + StateSaver.COMBO.TIER * 0.02f, 1f*Time.deltaTime);
        }
        float randirmod = 1;
        Vector2 dir = randir.DIR;
        // Drift pointing mostly along the surface normal (dot above 0.5) is dropped for that
        // frame.
        if (Vector2.Dot(normal, dir) > 0.5f)
        {
            randirmod = 0;
        }
        transform.position = position + (dir * randirmod)*combomod;
		
		rotation = Mathf.LerpAngle(rotation, rotationtarget, rotz * Time.deltaTime);
		transform.rotation = Quaternion.Euler(new Vector3(0,0,rotation));
	}

	//just gentle adjustments to make sure lenses get that tremble
	public void Push(Vector2 dir) {
		// Shifts only the animated position, so the next UpdateLine lerp pulls it back. If the
		// line then sits more than 0.5 from its scaled target, the push is halved.
		if (!GameControls.PAUSED) {
			float tscale = Time.timeScale;
			position += dir * tscale;
			if (((Vector2)(transform.position - positiontarget*tscale)).magnitude > 0.5f) {
				position -= dir * 0.5f * tscale;
			}
		}
	}
}
