/*
 * Sends FallBack upward when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class BarrierImpact : MonoBehaviour {
    public void OnTriggerEnter(Collider col) {
        if (col.CompareTag("Player"))
            SendMessageUpwards("FallBack");
    }
}
