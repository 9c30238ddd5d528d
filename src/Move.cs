/*
 * Moves a CharacterController each frame from the Horizontal and Vertical axes relative to the
 * object's facing, with jumping and gravity.
 */
using UnityEngine;

[System.Serializable]
public class Move : MonoBehaviour
{
    public float speed;
    public float jumpSpeed;
    public float gravity;
    private Vector3 moveDirection;

    public Move()
    {
        speed=6;
        jumpSpeed=8;
        gravity=20;
        moveDirection=Vector3.zero;
    }

    public virtual void Update()
    {
        CharacterController controller=(CharacterController) GetComponent(typeof(CharacterController));
        // Input only steers while grounded; in the air the last direction carries on.
        if(controller.isGrounded)
        {
            moveDirection=new Vector3(Input.GetAxis("Horizontal"),0,Input.GetAxis("Vertical"));
            moveDirection=transform.TransformDirection(moveDirection);
            moveDirection*=speed;
            if(Input.GetButton("Jump")) moveDirection.y=jumpSpeed;
        }
        // Gravity of 20 makes a jump of 8 peak after 0.4 s.
        moveDirection.y-=gravity*Time.deltaTime;
        controller.Move(moveDirection*Time.deltaTime);
    }

    public virtual void Main()
    {
    }
}
