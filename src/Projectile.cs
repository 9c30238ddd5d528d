/*
 * Moves a projectile forward each unpaused frame, and its Starter coroutine ends it after fRate
 * seconds, not counting paused time when InGame.Manager exists. When the time is up it is moved to
 * the origin, then deactivated if Resource.Manager exists or destroyed otherwise; OnDisable clears
 * its child particles so a reactivated one starts without old particles.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Projectile : MonoBehaviour
{
    [HideInInspector]
    public Transform MyTrans;

    private Rigidbody myRigidbody;
    private ParticleSystem pSystem;
    public bool isStopped = false;

    public Transform fwd;
    public float fRate = 1;
    public float speed = 1;

    

    public virtual void Awake()
    {
        MyTrans = transform;
        pSystem = GetComponentInChildren<ParticleSystem>();
    }

    public virtual void OnDisable()
    {
        if (pSystem != null)
        {
            pSystem.Clear();
        }
    }

    public virtual IEnumerator Starter()
    {
        float startTime = Time.time;
        float currTime;
        float restSeconds;

        if (InGame.Manager)
        {
            while (!isStopped)
            {
                // While paused the clock is held, so the pause does not count toward fRate.
                if (InGame.Manager.isPaused) startTime += Time.deltaTime;
                // With fRate 1 and 0.4 seconds elapsed, restSeconds is 0.6; the check runs once
                // per frame, so the stop lands on the first frame at or past fRate.
                currTime = Time.time - startTime;
                restSeconds = fRate - currTime;

                if (restSeconds <= 0)
                    isStopped = true;
                yield return null;
            }
        }
        else
        {
            while (!isStopped)
            {
                currTime = Time.time - startTime;
                restSeconds = fRate - currTime;

                if (restSeconds <= 0)
                    isStopped = true;
                yield return null;
            }
        }

        if (isStopped)
        {
            MyTrans.position = new Vector3(0, 0, 0);
            // Reset so the same object can run Starter again after it is reactivated.
            isStopped = false;
            if (Resource.Manager)
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    public virtual void SetAimFwd(Transform fw)
    {
        fwd = fw;
    }

    public virtual void SetRate(float rate)
    {
        fRate = rate;
    }

    public virtual void Update()
    {
        if (InGame.Manager && InGame.Manager.isPaused)
        {
            return;

        }

        // Adds speed world units per frame along its own forward axis, not scaled by frame time.
        MyTrans.position += MyTrans.forward * speed;
    }
}
