/*
 * Moves a CharacterController from tilt or keyboard input and rolls a separate target ball to
 * match. Other code feeds input through PassPosition and PassRotation unless isKeyboard reads the
 * axes directly. Update turns the body and sets horizontal velocity only while grounded, and
 * applies gravity every frame. LateUpdate then rotates the target by the distance it has moved.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BallMove : MonoBehaviour{
public float speed = 6.0f;
public float rotSpeed = 2.0f;
public float jumpSpeed = 8.0f;
public float gravity = 20.0f;
public Transform target;
public Vector3 tilt = Vector3.zero;
private float circ;
private Vector3 previousPosition;
public AudioClip BallSound;

private Vector3 moveDirection = Vector3.zero;
public CharacterController controller;

public bool isKeyboard;

public Vector2 deltaPos;
public Vector2 deltaRot;

public IEnumerator Start()
{
	controller = GetComponent<CharacterController>();
	// The collider's x half-width is used as the radius, so this circumference turns travelled
	// distance into rotation.
	circ = Mathf.PI*2 * collider.bounds.extents.x;
	previousPosition = target.position;
	
	while(!InGame.Manager.isReady)	yield return null;
}

public void PassPosition( Vector2 val ){deltaPos = val;}

public void PassRotation( Vector2 val ){deltaRot = val;}

public void Update() {
	
	if(isKeyboard){
		deltaRot.x 	= Input.GetAxis("Horizontal");
		deltaPos.y 	= Input.GetAxis("Vertical");
	}
	
    if (controller.isGrounded) 
    {
	    transform.Rotate(new Vector3(0, deltaRot.x, 0) * rotSpeed);
    
        moveDirection = new Vector3(deltaPos.x, 0, deltaPos.y);
        moveDirection = transform.TransformDirection(moveDirection);
        moveDirection *= speed;//Controller Speed
    }
    
    // When grounded, y restarts from zero each frame; while airborne, y keeps falling by gravity
    // per second.
    moveDirection.y -= gravity * Time.deltaTime;
    controller.Move(moveDirection * Time.deltaTime);
 }

public void LateUpdate() {
	if(InGame.Manager.isPaused) return;
	var newPosition = target.position - previousPosition;
	// The rotation axis is the movement turned 90 degrees in the horizontal plane, and the angle
	// is distance / circumference * 360; moving one circumference along z turns the ball 360
	// degrees about x.
	newPosition = new Vector3(newPosition.z, 0 , -newPosition.x);
	target.Rotate((newPosition/circ) * 360, Space.World);
	previousPosition = target.position;
}
}
