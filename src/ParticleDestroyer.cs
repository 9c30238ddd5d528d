/*
 * When enabled with autodestruct set, waits delay seconds plus the attached particle system's
 * duration (or just delay without one), then deactivates the object and its children.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ParticleDestroyer : MonoBehaviour {

    public bool autodestruct = false;
    public float delay;
    public ParticleSystem other;
    public bool hasForceField = false;
   
    public virtual void OnEnable () {
        if (autodestruct)
        {
            StartCoroutine(ActivateSpark());
        }
	}

    public virtual IEnumerator ActivateSpark()
    {
        float duration;

        if (particleSystem)
        {
            // For example, delay 0.5 and a duration of 2 give a 2.5 second wait.
            duration = delay + particleSystem.duration;
        }
        else
        {
            duration = delay;
        }
        yield return new WaitForSeconds(duration);

        gameObject.SetActiveRecursively(false);
    }
    
    public virtual void Main (){}
}
