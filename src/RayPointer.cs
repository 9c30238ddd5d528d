/*
 * An empty behaviour whose only method, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class RayPointer : MonoBehaviour {
	public virtual void Main (){}

}
