/*
 * When the player hits this border after the game is ready, the ball is stopped and returned to
 * the player spawn point.
 */
using UnityEngine;
public class BorderCollider : MonoBehaviour {
    public BorderCollider() {
    }
    public void OnCollisionEnter(Collision col) {
        if (!InGame.Manager.isReady) {
            return;
        }
        if (col.transform.tag == "Player") {
            InGame.Manager.BallComp.Ball.velocity = new Vector3(0, 0, 0);
            InGame.Manager.BallComp.BallTransform.position = InGame.Manager.GameComp.playerSpawnPoint.position;
            InGame.Manager.BallComp.BallTransform.rotation = InGame.Manager.GameComp.playerSpawnPoint.rotation;
        }
    }
}
