/*
 * Fills one encyclopedia list entry and wires its button to call a named Warpedia method with the
 * entry's index.
 */
using UnityEngine;

[System.Serializable]
public class WarpediaItem : MonoBehaviour
{
    public UILabel Name;
    public UISprite sprite;
    public UILabel otherDescription;
    public UIButtonEvent button;

    public virtual void SetInfo(string n, string spriteName, string other, string func, int param)
    {
        // Only the first button target is set, and Warpedia.Manager must already exist here.
        button.targets[0].functionName=func;
        button.targets[0].param=param;
        button.targets[0].target=Warpedia.Manager.gameObject;
        Name.text=n;
        sprite.spriteName=spriteName;
        sprite.MakePixelPerfect();
        otherDescription.text=other;
        // DontRequireReceiver avoids an error when nothing handles OnLocalize.
        otherDescription.gameObject.SendMessage("OnLocalize",Localization.instance,SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Main()
    {
    }
}
