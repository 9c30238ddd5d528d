// Stand-in for the Standard Assets' CharacterMotor: moves the object's CharacterController by
// inputMoveDirection at its speed, jumps on inputJump when its controller is grounded and falls
// back under gravity.
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
    public bool canControl = true;
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump;
    public float maxForwardSpeed = 10f;
    public float jumpSpeed = 5f;
    public float gravity = 20f;
    float verticalSpeed;
    CharacterController controller;

    void Awake() { controller = GetComponent<CharacterController>(); }
    void Update()
    {
        if (controller == null) return;
        Vector3 move = canControl ? Vector3.ClampMagnitude(inputMoveDirection, 1f) * maxForwardSpeed : Vector3.zero;
        if (controller.isGrounded && verticalSpeed <= 0) { verticalSpeed = 0; if (canControl && inputJump) verticalSpeed = jumpSpeed; }
        else verticalSpeed -= gravity * Time.deltaTime;
        move.y = verticalSpeed;
        controller.Move(move * Time.deltaTime);
    }
}
