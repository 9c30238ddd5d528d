/*
 * On start, sends ColorChange to components on this object and its children.
 */
using UnityEngine;

[System.Serializable]
public class MiniMapColorChanger : MonoBehaviour
{
    public virtual void Start()
    {
        gameObject.BroadcastMessage("ColorChange");
    }

    public virtual void Main()
    {
    }
}
