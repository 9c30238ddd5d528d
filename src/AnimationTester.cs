/*
 * Previews a set of paired left and right weapon models. Start collects every Animation under the
 * two parents, moves each to its parent's pose and hides it, then loops forever as a coroutine.
 * Setting isChanged shows the next pair after a gun-cock clip, and setting isFiring replays the
 * fire clips every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimationTester : MonoBehaviour{
public Animation[] Animator;
public Transform AnimLeftParent;
public Animation[] AnimLeft;

public Transform AnimRightParent;
public Animation[] AnimRight;

public bool isFiring;
public bool isChanged;
public int id = 0;
public int speed = 2;

public IEnumerator Start (){
	AnimLeft = AnimLeftParent.GetComponentsInChildren<Animation>();
	AnimRight = AnimRightParent.GetComponentsInChildren<Animation>();

	// AnimRight is indexed with the left loop's counter, so the right parent needs at least as
	// many Animation children as the left one.
	for (int i=0; i<AnimLeft.Length; i++){
		AnimLeft[i].transform.position = AnimLeftParent.position;
		AnimLeft[i].transform.localRotation = AnimLeftParent.localRotation;
		
		AnimLeft[i].gameObject.SetActiveRecursively(false);
		
		AnimRight[i].transform.position = AnimRightParent.position;
		AnimRight[i].transform.localRotation = AnimRightParent.localRotation;
		AnimRight[i].gameObject.SetActiveRecursively(false);
	}

	while(true){
	if (isChanged)
		{
			// Clearing isFiring here means the fire block stays idle after a swap until isFiring
			// is set again.
			isFiring = isChanged = false;

			for (int i=0; i<AnimLeft.Length; i++){
				AnimLeft[i].gameObject.SetActiveRecursively(false);
				AnimRight[i].gameObject.SetActiveRecursively(false);
			}

			yield return new WaitForSeconds(.5f);

			Animator[1] = AnimLeft[id];
			Animator[1].playAutomatically = false;
			Animator[2] = AnimRight[id];
			Animator[2].playAutomatically = false;

			Animator[0].Play("GunCock");
			AnimLeft[id].gameObject.SetActiveRecursively(true);
			AnimRight[id].gameObject.SetActiveRecursively(true);
			
			while(Animator[0].isPlaying)	yield return null;
				
			id++;
			
			// Wraps the index, so with 3 models id goes 0, 1, 2, then back to 0.
			if(id >= AnimLeft.Length)id=0;
		}
		
		if(isFiring){
			Animator[0]["Fire"].speed = speed;
			Animator[0].Play("Fire");
			Animator[1]["Take 001"].speed = speed;
			Animator[1].Play("Take 001");
			Animator[2]["Take 001"].speed = speed;
			Animator[2].Play("Take 001");
		}

	yield return null;}
}
}
