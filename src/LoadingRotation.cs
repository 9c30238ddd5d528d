/*
 * Shows the display objects one at a time, switching every 0.3 s for as long as loading stays
 * active; loading defaults to this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingRotation : MonoBehaviour 
{
    public GameObject loading;
    private float interval = 0.3f;
    private float timer;
    public GameObject[] display;
    private int id = 0;

    public virtual void OnEnable()
    {
        if (loading == null) loading = gameObject;
        StartCoroutine(AnimateLoading());
    }

    public virtual IEnumerator AnimateLoading()
    {
        int length = display.Length;
        while (loading.active)
        {
            // Each switch hides every object and shows display[id], then id wraps: with three
            // objects the order is 0, 1, 2, 0.
            if (timer > interval)
            {
                for (int i = 0; i < length; i++)
                {
                    display[i].SetActiveRecursively(false);
                }
                display[id].SetActiveRecursively(true);
                id++;
                if (id >= length) id = 0;
                timer = 0;
            }
            else timer += Time.deltaTime;
            yield return null;
        }
    }
}
