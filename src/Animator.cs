/*
 * Plays scripted attack sequences: each AnimationSheet names a clip, its speed and delay, and a
 * list of SpecialEffect entries whose particles, objects or trail are shown after delayIn and
 * hidden after delayOut, with optional SendMessage callbacks at both points. Start and OnEnable
 * hide all effects, and Start also registers trails with the AnimationController. PlaySequences
 * runs a range of sheets and stops early when CancelSequence clears the shared isPlaying flag,
 * while Attack plays one sheet without checking that flag.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpecialEffect{
	public ParticleSystem particles;
	public WeaponTrail trailEffect; //Trail version
	public GameObject otherEffects;
	
	/// <summary>
	/// Seconds waited before the effect starts; delayOut is then counted from that moment, not from
	/// the start of the sheet.
	/// </summary>
	public float delayIn;
	/// <summary>
	/// Method name sent to this GameObject when the effect starts; an empty string sends nothing.
	/// </summary>
	public string callbackIn;
	public float delayOut;
	public string callbackOut;
}

[System.Serializable]
public class AnimationSheet{
	public string animation;
	/// <summary>
	/// Seconds waited before the clip starts; PlaySequences sets it to zero on the sheet that
	/// follows a skipped one.
	/// </summary>
	public float animDelay;
	public SpecialEffect[] effects;
	
	public float speed;
	public bool skip;
	public bool useSubAnimator;
}

[System.Serializable]
public class Animator : MonoBehaviour{
	public Animation animator;
	public Animation subAnimtor;
	
	public AnimationSheet[] sequence;
	
	/// <summary>
	/// When set, Start plays sheets 0 through TestAnimation.
	/// </summary>
	public bool PlayTest; //Uncheck when in production
	public int TestAnimation;
	
	public AnimationController animationController;
	
	//State
	[HideInInspector]
	public bool isPlaying;
	
	public void Awake(){
	}
	
	public void Start(){
		//Inits
		for(int i=0; i<sequence.Length; i++){
			for(int x=0; x<sequence[i].effects.Length; x++){	
				// Effects start hidden so they only appear when a sequence reaches them.
				if( sequence[i].effects[x].particles && sequence[i].effects[x].particles.gameObject.active )
					sequence[i].effects[x].particles.gameObject.SetActiveRecursively(false);	
				
				if( sequence[i].effects[x].otherEffects && sequence[i].effects[x].otherEffects.active )
					sequence[i].effects[x].otherEffects.SetActiveRecursively(false);
				
				if(animationController && sequence[i].effects[x].trailEffect){
					animationController.AddTrail( sequence[i].effects[x].trailEffect);
					// Trails are reset before first use, and only when an AnimationController
					// exists to receive them.
					sequence[i].effects[x].trailEffect.SetTime(0,0,1);
				}
			}
		}
		
		if(PlayTest)	StartCoroutine( PlaySequences(0,TestAnimation) );
	}
	
	/// <summary>
	/// Also used by CancelSequence to reset effects: non-looping particles are cleared so old
	/// particles do not show when the effect is turned on again.
	/// </summary>
	public void OnEnable(){
		for(int i=0; i<sequence.Length; i++){
			for(int x=0; x<sequence[i].effects.Length; x++){
				if( sequence[i].effects[x].particles ){
					if(!sequence[i].effects[x].particles.loop) sequence[i].effects[x].particles.Clear();		
					if( sequence[i].effects[x].particles.gameObject.active )	sequence[i].effects[x].particles.gameObject.SetActiveRecursively(false);
				}
					
				if( sequence[i].effects[x].otherEffects && sequence[i].effects[x].otherEffects.active )
					sequence[i].effects[x].otherEffects.SetActiveRecursively(false);
			}
		}
	}
	
//Quick animation playback used by class external method
public IEnumerator Attack( int i ){
	// With an AnimationController, no cross-fade happens here; instead each trail effect hands the
	// main animator's state for the clip to the controller.
	if(!animationController){
		if(sequence[i].useSubAnimator){
			subAnimtor[sequence[i].animation].speed = sequence[i].speed;
			subAnimtor.CrossFade(sequence[i].animation);
		}else{
			animator[sequence[i].animation].speed = sequence[i].speed;
			animator.CrossFade(sequence[i].animation);
		}
	}
	
	// Effects run one after another, so effect x+1 starts its delayIn only after effect x has
	// waited its delayOut and hidden.
	for(int x=0; x<sequence[i].effects.Length; x++){
		if(sequence[i].effects[x].trailEffect){
			animationController.PlayAnimation(animator[sequence[i].animation]);
			yield return new WaitForSeconds(sequence[i].effects[x].delayIn);
			sequence[i].effects[x].trailEffect.StartTrail(0.5f,0.4f);
			if( sequence[i].effects[x].callbackIn != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackIn,SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(sequence[i].effects[x].delayOut);
			sequence[i].effects[x].trailEffect.FadeOut(0.5f);
			sequence[i].effects[x].trailEffect.ClearTrail();
			if( sequence[i].effects[x].callbackOut != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackOut,SendMessageOptions.DontRequireReceiver);
		}else{
			yield return new WaitForSeconds(sequence[i].effects[x].delayIn);
			if( sequence[i].effects[x].particles )	sequence[i].effects[x].particles.gameObject.SetActiveRecursively(true);
			if( sequence[i].effects[x].otherEffects )	sequence[i].effects[x].otherEffects.SetActiveRecursively(true);
			if( sequence[i].effects[x].callbackIn != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackIn,SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(sequence[i].effects[x].delayOut);
			if( sequence[i].effects[x].particles )	sequence[i].effects[x].particles.gameObject.SetActiveRecursively(false);
			if( sequence[i].effects[x].otherEffects )	sequence[i].effects[x].otherEffects.SetActiveRecursively(false);
			if( sequence[i].effects[x].callbackOut != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackOut,SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// Clearing isPlaying makes a running PlaySequences break at its next check, which comes after its
/// current wait; a running Attack keeps going.
/// </summary>
public void CancelSequence(){
	if(subAnimtor)	subAnimtor.Stop();
	if(animator)	animator.Stop();
	OnEnable();
	isPlaying = false;
}

//Advance animation playback used by class external method
public IEnumerator PlaySequences(int start, int end){
	isPlaying = true;
	
	// end is inclusive: PlaySequences(2, 4) plays sheets 2, 3 and 4, so end must stay below
	// sequence.Length.
	for(int i=start; i< (end+1); i++){
		if(!isPlaying){
			break;
		}
		
		if(sequence[i].skip == false){
			
			yield return new WaitForSeconds(sequence[i].animDelay);
			// Checked again after every wait because CancelSequence may run while the coroutine is
			// suspended.
			if(!isPlaying){
				break;
			}
			
			if(sequence[i].useSubAnimator){
				subAnimtor[sequence[i].animation].speed = sequence[i].speed;
				subAnimtor.CrossFade(sequence[i].animation);
			}else{
				animator[sequence[i].animation].speed = sequence[i].speed;
				animator.CrossFade(sequence[i].animation);
			}
			
			for(int x=0; x<sequence[i].effects.Length; x++){
				yield return new WaitForSeconds(sequence[i].effects[x].delayIn);
				if(!isPlaying){
					// This break only leaves the effect loop; the check at the top of the sheet
					// loop then ends the whole run.
					break;
				}
				if( sequence[i].effects[x].particles )	sequence[i].effects[x].particles.gameObject.SetActiveRecursively(true);
				if( sequence[i].effects[x].otherEffects )	sequence[i].effects[x].otherEffects.SetActiveRecursively(true);
				if( sequence[i].effects[x].callbackIn != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackIn,SendMessageOptions.DontRequireReceiver);
				
				yield return new WaitForSeconds(sequence[i].effects[x].delayOut);
				if(!isPlaying){
					break;
				}
				// A looping sheet clip is stopped when an effect ends, otherwise it would keep
				// playing past the sheet.
				Animation played = sequence[i].useSubAnimator ? subAnimtor : animator;
				if(played[sequence[i].animation].clip.wrapMode == WrapMode.Loop)	played.Stop();
				if( sequence[i].effects[x].particles )	sequence[i].effects[x].particles.gameObject.SetActiveRecursively(false);
				if( sequence[i].effects[x].otherEffects )	sequence[i].effects[x].otherEffects.SetActiveRecursively(false);
				if( sequence[i].effects[x].callbackOut != string.Empty )	gameObject.SendMessage(sequence[i].effects[x].callbackOut,SendMessageOptions.DontRequireReceiver);
			}
		}else{
			// A skipped sheet sets the next sheet's delay to zero so it starts at once. The change
			// is stored in the sheet, so the zero stays for later runs.
			if(i < end)	sequence[i+1].animDelay = 0;
		}
	}
	
	isPlaying = false;
}
}
