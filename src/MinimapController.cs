/*
 * Drives a minimap camera that eases toward a point offset from a followed target, while a blip
 * object trails the same point at half the camera's height. Init must run after Awake, because it
 * reads the default size, clip planes and viewport from the camera Awake found, and it picks the
 * map orientation for the current mission and stage. Each Update follows the target unless zoomed.
 * ZoomIn moves the camera to a fixed overview pose and ZoomOut restores the saved size and
 * viewport; each advances the tutorial when it is at the matching state.
 */
using UnityEngine;

[System.Serializable]
public class MinimapController : MonoBehaviour {

	public float vertOffset;
	public float horOffset;
	public float lookatHeight = 2.7f;
	public float smoothTime = 0.3f;
	
	/// <summary>
	/// SmoothDamp state for the blip's easing, kept between frames.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
	// The camera eases with its own velocity, apart from the follow point's.
	private Vector3 camVelocity = Vector3.zero;
	
	private Transform MyTrans; //Camera Transform
	
	public Transform centerTarget;
	public Transform centerTargetBlip;
	
	public Camera cam;
	public float camDefSize;
	public float camDefNear;
	public float camDefFar;
	public Rect camDefPort;
	
	private bool isZoom;
	
	public GameObject panelParent;
	
	public Transform playerIndicator;
	public Transform blipSprite;
	
	public MapOrientation orientation;
	
	public virtual void Awake () {
		MyTrans = transform;
		cam = GetComponent<Camera>();
	}
	
	public virtual void Init() {
		camDefSize = cam.orthographicSize;
		camDefNear = cam.nearClipPlane;
		camDefFar = cam.farClipPlane;
		camDefPort = cam.rect;
		int mission = Mission.mission();
		int stage = Mission.stage();
		orientation = Map.Manager.missionMaps[mission].mapList[stage].mapOrientation;
	}
		
	public virtual void Update () {
		// The offset is in the target's local space, so it turns with the target.
		Vector3 dest = centerTarget.TransformPoint(new Vector3(0, vertOffset, horOffset));
		centerTargetBlip.position = Vector3.SmoothDamp(centerTargetBlip.position, dest, ref velocity, smoothTime);
		// With the default lookatHeight of 2.7, the blip is pinned at 1.35, below the camera.
		float offset = lookatHeight/2;
		centerTargetBlip.position = new Vector3(centerTargetBlip.position.x,
												offset,
												centerTargetBlip.position.z);
		
		// Resets the panel's rotation to zero and spins the player indicator about z by the
		// negative yaw of the ball's travel direction; a ball moving along +x has yaw 90, so the
		// indicator gets -90.
		if(InGame.Manager.GameComp.isBallRadar) {
			Quaternion lookRot = Quaternion.LookRotation(InGame.Manager.BallComp.Ball.rigidbody.velocity);
			Vector3 rot = new Vector3(0,0,0);
			Quaternion plRot = panelParent.transform.localRotation;
			plRot.eulerAngles = rot;
			panelParent.transform.localRotation = plRot;
			rot = new Vector3(0, 0, -lookRot.eulerAngles.y);
			Quaternion plRot2 = playerIndicator.localRotation;
			plRot2.eulerAngles = rot;
			playerIndicator.localRotation = plRot2;
		}
		
		// While zoomed, Update leaves the camera alone so ZoomIn's pose holds.
		if(!isZoom) {
			MyTrans.position = Vector3.SmoothDamp(MyTrans.position, dest, ref camVelocity, smoothTime);
			MyTrans.position = new Vector3(MyTrans.position.x,
										   lookatHeight,
										   MyTrans.position.z);
			// Each case locks one horizontal axis to 0: Up and Down zero x, Left and Right zero z.
			// Right keeps the current yaw.
			switch(orientation) {
			case MapOrientation.Up:
				MyTrans.eulerAngles = new Vector3(MyTrans.eulerAngles.x,
											  -90,
											  MyTrans.eulerAngles.z);
				MyTrans.position = new Vector3(0,
											   MyTrans.position.y,
											   MyTrans.position.z);
				break;
			case MapOrientation.Down:
				MyTrans.eulerAngles = new Vector3(MyTrans.eulerAngles.x,
											  90,
											  MyTrans.eulerAngles.z);
				MyTrans.position = new Vector3(0,
											   MyTrans.position.y,
											   MyTrans.position.z);
				break;
			case MapOrientation.Left:
				MyTrans.eulerAngles = new Vector3(MyTrans.eulerAngles.x,
											  180,
											  MyTrans.eulerAngles.z);
				MyTrans.position = new Vector3(MyTrans.position.x,
											   MyTrans.position.y,
											   0);
				break;
			case MapOrientation.Right:
				MyTrans.position = new Vector3(MyTrans.position.x,
											   MyTrans.position.y,
											   0);
				break;
			}
		}
	}
	
	public virtual void ZoomIn() {
		isZoom = true;
		// Integer math truncates: totalAreas 4 gives areas 3, so the offset is 75/2 = 37. This
		// uses Game.Manager.orientation, not the field set in Init.
		int areas = Game.Manager.totalAreas-1;
		MapOrientation o = Game.Manager.orientation;
		if(o == MapOrientation.Right) {
			int offset = ((areas*25)/2);
			cam.transform.position = new Vector3(offset,
										 cam.transform.position.y,
										 cam.transform.position.z);
		} else if(o == MapOrientation.Left) {
			int offset = -((areas*25)/2);
			cam.transform.position = new Vector3(offset,
										 cam.transform.position.y,
										 cam.transform.position.z);
		} else if(o == MapOrientation.Up) {
			int offset = ((areas*25)/2);
			cam.transform.position = new Vector3(cam.transform.position.x,
										 cam.transform.position.y,
										 offset);
		} else if(o == MapOrientation.Down) {
			int offset = -((areas*25)/2);
			cam.transform.position = new Vector3(cam.transform.position.x,
										 cam.transform.position.y,
										 offset);
		}
		
		int y = 5;
		cam.transform.position = new Vector3(cam.transform.position.x,
									 y,
									 cam.transform.position.z);
		int z = -35;
		// Up and Down keep the z offset worked out above.
		if(o == MapOrientation.Left || o == MapOrientation.Right)
			cam.transform.position = new Vector3(cam.transform.position.x,
										 cam.transform.position.y,
										 z);
		// Fixed zoomed size, with the viewport starting halfway across and 4% up.
		cam.orthographicSize = 50;
		cam.rect = new Rect(.5f, 0.04f, 1f, 1f);
		// Advances the tutorial only if a tutorial manager exists and sits at MinimapOne.
		if(Tutorial.Manager && Tutorial.Manager.State == TutorialState.MinimapOne) Tutorial.Manager.UpdateState((int)TutorialState.MinimapTwo);
	}
	
	public virtual void ZoomOut() {
		isZoom = false;
		
		// Position is not restored here; Update resumes easing once isZoom is false.
		cam.orthographicSize = camDefSize;
		cam.rect = camDefPort;
		if(Tutorial.Manager && Tutorial.Manager.State == TutorialState.MinimapTwo) Tutorial.Manager.UpdateState((int)TutorialState.MinimapThree);
	}
	
}
