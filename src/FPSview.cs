/*
 * Turns the camera and a ball model from an input delta handed in through PassDeltaPosition. The
 * camera and the ball body yaw by delta.x, and the ball's spine pitches by -delta.y, each scaled
 * by rotationSpeed. Before rotating, Update clamps raw quaternion components, not Euler angles;
 * ResetPos sets the spine pitch to 140 degrees.
 */
using UnityEngine;

[System.Serializable]
public class FPSview : MonoBehaviour
{
    // The Rotation Sensitivity values
    // 1 slow, 10 is fast
    public float rotationSpeed=2;

    // The vertical camera angle limits
    public float downVerLimit=0.1f;
    /// <summary>
    /// These limits are quaternion component values, not degrees; the spine's x is held between
    /// upVerLimit (-0.2) and downVerLimit (0.1).
    /// </summary>
    public float upVerLimit=-0.2f;

	// The horizontal camera angle limits
	public float leftHorLimit=-1f;
	public float rightHorLimit=1f;

    private Transform MyTrans;  // Current object logged as MyTrans
    public Vector2 passedPos;        // The Mouse Position
    public int currControl;
    public bool isMoving;
	public Vector3 storeTrans;
	public Quaternion storeRot;
    
	public FPSview()
	{
		this.rotationSpeed=2f;
		this.downVerLimit=0.1f;
		this.upVerLimit=-0.2f;
		this.leftHorLimit=-1f;
		this.rightHorLimit=1f;
	}
	
	public virtual void Awake (){
    	MyTrans=transform;
		currControl=SecurePrefs.GetInt("currControl");
	}
	
    public virtual void  PassDeltaPosition ( Vector2 deltaPos  ){
		passedPos=deltaPos;
		// A zero delta marks the view idle; any other delta is reapplied every frame until the
		// next call.
		if(passedPos==Vector2.zero)
			isMoving=false;
		else
			isMoving=true;
    }

    public virtual void  Update (){
		// Returns early only in loaded level 1; in other levels rotation continues while paused or
		// idle.
		if(InGame.Manager.isPaused || !isMoving)
			if(Application.loadedLevel==1)
				return;
		//horizontal limits
		if (MyTrans.localRotation.z < leftHorLimit){
			MyTrans.localRotation = new Quaternion(MyTrans.localRotation.x,MyTrans.localRotation.y, leftHorLimit,MyTrans.localRotation.w);
	    }
		if (MyTrans.localRotation.z > rightHorLimit){
			MyTrans.localRotation = new Quaternion(MyTrans.localRotation.x,MyTrans.localRotation.y, rightHorLimit,MyTrans.localRotation.w);
	    }
	
		//vertical limits
		if (InGame.Manager.BallComp.BallSpine.localRotation.x < upVerLimit){
			InGame.Manager.BallComp.BallSpine.localRotation = new Quaternion(upVerLimit,InGame.Manager.BallComp.BallSpine.localRotation.y,InGame.Manager.BallComp.BallSpine.localRotation.z,InGame.Manager.BallComp.BallSpine.localRotation.w);
	    }
		if (InGame.Manager.BallComp.BallSpine.localRotation.x > downVerLimit){
			InGame.Manager.BallComp.BallSpine.localRotation = new Quaternion(downVerLimit,InGame.Manager.BallComp.BallSpine.localRotation.y,InGame.Manager.BallComp.BallSpine.localRotation.z,InGame.Manager.BallComp.BallSpine.localRotation.w);
	    }
		//camera rotation
		MyTrans.Rotate(new Vector3(0,passedPos.x,0) * rotationSpeed, Space.Self);
		//ball rotation
		InGame.Manager.BallComp.BallTransform.Rotate(new Vector3(0,passedPos.x,0) * rotationSpeed, Space.Self);
		// Rotation follows the clamps, so a component can pass its limit by one frame's turn until
		// the next Update.
		InGame.Manager.BallComp.BallSpine.Rotate(new Vector3(-passedPos.y,0,0) * rotationSpeed, Space.Self);
    }
	public virtual void ResetPos (){
		float xRot=140;
		var newRot=InGame.Manager.BallComp.BallSpine.localRotation;
	    var temp=newRot.eulerAngles;
		temp.x=xRot;
		newRot.eulerAngles=temp;
		InGame.Manager.BallComp.BallSpine.localRotation=newRot;
		// Setting isMoving lets Update run in level 1 without new input.
		isMoving=true;
	}
}
