/*
 * Fills a speech-bubble Particle with an icon, and sometimes a small question or exclamation mark,
 * then keeps it fixed relative to the particle's owner. Awake grabs the Particle, a Setup overload
 * builds the icon objects through AddSubject, and Update needs iconscon, so Setup must run before
 * the first Update. Each frame the sorting order is derived from the particle's remaining
 * lifetime, with the bubble one step behind its icons.
 */
using UnityEngine;

public class SpeechSubjectBubble : MonoBehaviour {

	private Particle particle;

	private SCON iconscon;
	private SCON exclamscon;

	private Vector2 posoff;
	private Vector2 position;

	private GameObject speechSubject;
	

	public enum SpeechBubbleType{
		 ammo,love,nogun,nohead,nobackpack,happy,reload,swearing,maybelove,sad,fruit,fruitQuestion,question,dots	,pface,dface,xface,oface,uface,dotface
	};



	void Awake () {
		particle=GetComponent<Particle>();
	}

	private SCON AddSubject(string spritesheet, int animstart, int frames){
		speechSubject=new GameObject("subject");
		speechSubject.transform.parent=transform;
		speechSubject.transform.localRotation=Quaternion.identity;
		speechSubject.transform.localPosition=Vector2.up*0.3f;
		speechSubject.AddComponent<AnimationBrain>();
		SCON s=speechSubject.GetComponentInChildren<SCON>();

		s.SetupScon(spritesheet,0, 1, 16, 1, 1);
		// Icon colour is the bubble's colour lifted by 0.5 per channel and capped at 1; e.g. (0.2,
		// 0.6, 0.9) becomes (0.7, 1, 1).
		Color color=particle.scon.GetColor(0);
		color.r=Mathf.Min(color.r+0.5f,1f);
		color.g=Mathf.Min(color.g+0.5f,1f);
		color.b=Mathf.Min(color.b+0.5f,1f);

		s.SetColors(color);

		s.AddAnimation("idle",animstart,frames,true);

		return s;
	}

	void Update () {
		if (particle.owner!=null)
		transform.position=new Vector2(
			particle.owner.transform.position.x,particle.owner.transform.position.y)+posoff;

		// e.g. lifetime 0.25 gives order 75, so the bubble sits at 74 and the icon and mark at 75,
		// drawn above it.
		int so=(int)(100-particle.lifetime.VAL*100);
		particle.scon.SetSortingLayers(so-1);

		iconscon.SetSortingLayers(so);
		if (exclamscon!=null)
			exclamscon.SetSortingLayers(so);
	}

	public void Setup(SpeechBubbleType bubtype){ Setup(bubtype,Vector2.zero); }
	public void Setup(SpeechBubbleType bubtype , Vector2 angle){
	
		Vector2 angl=angle;
		bool transformposition=false;

		float scale=1.5f;

		// Each branch picks a sprite sheet, start frame and six-frame loop; types without
		// transformposition get a mark beside the icon, and ammo and reload share one icon, told
		// apart by the mark.
		if (bubtype==SpeechBubbleType.ammo){
			iconscon=AddSubject("sprites",144,6);
			QuestionMark();

		}else if (bubtype==SpeechBubbleType.reload){
			iconscon=AddSubject("sprites",144,6);
			Exclamate();

		}else if (bubtype==SpeechBubbleType.love){
			iconscon=AddSubject("sprites",150,6);
		transformposition=true;
		}else if (bubtype==SpeechBubbleType.maybelove){
			iconscon=AddSubject("sprites",150,6);
			// Mark pushed further right to 0.48 to clear the icon, which shrinks to 0.75.
			QuestionMark(0.48f);
			iconscon.SetScaleTarget(0.75f,0.75f);
		}else if (bubtype==SpeechBubbleType.swearing){
			iconscon=AddSubject("bigsprites4",12,6);
		transformposition=true;
		}else if (bubtype==SpeechBubbleType.nogun){
			iconscon=AddSubject("weapons",0,6);
			QuestionMark();
		}else if (bubtype==SpeechBubbleType.nohead){
			iconscon=AddSubject("player",80,6);
			QuestionMark();
		}else if (bubtype==SpeechBubbleType.nobackpack){
			iconscon=AddSubject("sprites",104,6);
			QuestionMark();
		}else if (bubtype==SpeechBubbleType.happy){
			iconscon=AddSubject("emotes",6 , 6);
		transformposition=true;
			scale=1f;
		transformposition=true;
		}else if (bubtype==SpeechBubbleType.sad){
			iconscon=AddSubject("emotes",24 , 6);
		transformposition=true;
			scale=1f;
		}else if (bubtype==SpeechBubbleType.fruit){
			iconscon=AddSubject("sprites",0,6);
		transformposition=true;
		}else if (bubtype==SpeechBubbleType.fruitQuestion){
			iconscon=AddSubject("sprites",0,6);
			QuestionMark();
		}else if (bubtype==SpeechBubbleType.question){
			iconscon=AddSubject("sprites",98,6);
		transformposition=true;
		}else if (bubtype==SpeechBubbleType.dots){
			iconscon=AddSubject("sprites",225,6);
		transformposition=true;
		}else if ((int)bubtype>=(int)SpeechBubbleType.pface){
		int ind=0;
			if (bubtype==SpeechBubbleType.pface)ind=0;
		  	if (bubtype==SpeechBubbleType.dface)ind=6;
		  	if (bubtype==SpeechBubbleType.xface)ind=12;
		  	if (bubtype==SpeechBubbleType.oface)ind=18;
		  	if (bubtype==SpeechBubbleType.uface)ind=24;
		 	if (bubtype==SpeechBubbleType.dotface)ind=30;
				iconscon=AddSubject("emotes",ind , 6);
				transformposition=true;
				scale=1f;
		}

		// Shifts the icon 0.32 left so it and the mark, pushed 0.32 right, sit side by side.
		if (!transformposition)iconscon.SetSpritePositions(new Vector2(-0.32f, 0));

		iconscon.SetScale(scale,scale);
		iconscon.SetRotationTarget(angl, 0.2f);
		iconscon.SetRotation (angl,180);

		// The offset is captured once here, so Update keeps the bubble at the same place relative
		// to the owner as the owner moves.
		if (particle.owner!=null)
			posoff=transform.position-particle.owner.transform.position;

	}

	public void Setup(SCON subjectmatter){
		// Copies the subject's sheet and the frame range of its current animation so the bubble
		// shows what the subject is showing.
		iconscon=AddSubject(subjectmatter.SPRITESHEET,subjectmatter.ANIM.curanim.startframe,subjectmatter.ANIM.curanim.length);

			iconscon.SetScale(1.5f,1.5f);
			
		Vector2 angl=Vector2.zero;
		iconscon.SetRotationTarget(angl, 0.2f);
		iconscon.SetRotation (angl,180);
			if (particle.owner!=null)
			posoff=transform.position-particle.owner.transform.position;

	}

	public void AddQuestionMark(){
		// Same left shift Setup gives icons that carry a mark.
		iconscon.SetSpritePositions(new Vector2(-0.32f, 0));
		QuestionMark();
	}



	/// <summary>
	/// Both mark helpers store their object in exclamscon so Update sorts it with the icon; they
	/// differ only in start frame.
	/// </summary>
	private void Exclamate(float push=0.32f){
		exclamscon=AddSubject("sprites",138,6);
		exclamscon.SetScaleTarget(0.5f,0.5f);
		exclamscon.SetSpritePositions(new Vector2(push, 0));
	}
	private void QuestionMark(float push=0.32f){
		exclamscon=AddSubject("sprites",98,6);
		exclamscon.SetScaleTarget(0.5f,0.5f);
			exclamscon.SetSpritePositions(new Vector2(push, 0));
	}



}
