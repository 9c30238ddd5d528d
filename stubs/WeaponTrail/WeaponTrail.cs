// Stand-in for the asset-store weapon-trail package: WeaponTrail holds the trail's timing and
// state; AnimationController plays the animation state handed to it and drives its trails.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    public float time, fadeTime, desiredTime;
    public bool isEmitting;
    public float alpha = 1f;
    public void SetTime(float trailTime, float fadeTime, float timeTransitionSpeed)
    {
        time = trailTime; this.fadeTime = fadeTime; desiredTime = timeTransitionSpeed;
    }
    public void StartTrail(float timeToTweenTo, float fadeInTime) { isEmitting = true; desiredTime = timeToTweenTo; alpha = 1f; }
    public void FadeOut(float fadeTime) { isEmitting = false; this.fadeTime = fadeTime; }
    public void ClearTrail() { isEmitting = false; alpha = 0f; }
}

public class AnimationController : MonoBehaviour
{
    public readonly List<WeaponTrail> trails = new List<WeaponTrail>();
    public AnimationState playing;
    public void AddTrail(WeaponTrail trail) { if (!trails.Contains(trail)) trails.Add(trail); }
    public void PlayAnimation(AnimationState state)
    {
        playing = state;
        var anim = GetComponent<Animation>() ?? GetComponentInChildren<Animation>();
        if (anim != null && state != null) anim.Play(state.name);
    }
}
