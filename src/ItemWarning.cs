/*
 * Shows a warning with a message and, on confirmation, sends a stored method name to a stored
 * target, then clears both and hides.
 */
using UnityEngine;

[System.Serializable]
public class ItemWarning : MonoBehaviour {

	public GameObject target;
	public UILabel message;
	public string @event;
	
	public void OnWarning(GameObject trg, string method, string msg)
    {    	
	 	target = trg;
	 	message.text = msg;
	 	@event = method;
	 	gameObject.SetActiveRecursively(true);
	 }

    public void UnEquip()
    {
	 	// OnWarning must run first so target is set; a target without the method is ignored
	 	// because of DontRequireReceiver.
	 	target.SendMessage(@event, SendMessageOptions.DontRequireReceiver); 	 
	 	target = null;
	 	message.text = string.Empty;
	 	@event = string.Empty;
	 	gameObject.SetActiveRecursively(false);
	 }
	 
	 public void CloseWarning(){
	 	gameObject.SetActiveRecursively(false);
	 }

	 public void Main() {}
}
