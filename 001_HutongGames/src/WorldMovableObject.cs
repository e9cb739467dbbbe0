/*
 * One of a linked pair of drag objects. Each becomes Activated when clicked. Once its partner is
 * also Activated, dragging moves it toward EndPosition along the axes allowed by Axis, while the
 * partner moves by the opposite step. InputManager input is switched off during dragging and back
 * on at release or completion. Within 0.1 of EndPosition, both objects receive "Activate" and are
 * disabled.
 */
using UnityEngine;

public class WorldMovableObject : MonoBehaviour {

	
	public Vector3	EndPosition;
	public Vector3	Axis = Vector3.up;
	public float MoveDamping;
	public float MinActivateDistance = 1f;
	public WorldMovableObject OtherObject;
	public Material ActivatedMaterial;

	private Vector3	targetPosition;
	private GameObject indicatorObject;
	
	public bool IsDragging{
		get; private set;
	}

	public bool Activated{
		get; private set;
	}

	void Start(){
		// EndPosition is entered relative to the object; this turns it into a world position once,
		// before Update uses it.
		EndPosition += transform.position;
		targetPosition = transform.position;
		indicatorObject = transform.GetChild(0).gameObject;
		indicatorObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// The indicator shows while the son is within MinActivateDistance on the x axis only.
		indicatorObject.SetActive( Mathf.Abs(PlatformerController.GetSon().myTransform.position.x -transform.position.x) < MinActivateDistance);
		if(Input.GetMouseButton(0) && isMouseWithinObject(worldMousePosition) && !Activated){
			Activated = true;
			IsDragging = true;
			InputManager.GetInstance().SetStatus(false);
			indicatorObject.renderer.material = ActivatedMaterial;
		}

		if(Input.GetMouseButtonDown(0) && isMouseWithinObject(worldMousePosition)){
			IsDragging = true;
		}else if(!Input.GetMouseButton(0)){
			if(IsDragging)
				InputManager.GetInstance().SetStatus(true);
			IsDragging = false;
		}
		if(IsDragging && OtherObject.Activated){
			InputManager.GetInstance().SetStatus(false);
			Vector3 MousePos = worldMousePosition;

			// An axis component of zero pins that coordinate to the object's current position, so
			// movement follows only the allowed axes.
			if(Axis.x == 0){
				MousePos.x = transform.position.x;
			}
			
			if(Axis.y == 0){
				MousePos.y = transform.position.y;
			}

			if(Axis.z == 0){
				MousePos.z = transform.position.z;
			}

			// targetPosition changes only when the mouse point is nearer EndPosition than the
			// object is, so dragging can never move it backward.
			if(Vector3.Distance(MousePos, EndPosition) < Vector3.Distance(transform.position, EndPosition)){
				targetPosition = MousePos;
			}
			
			Vector3 oldPos = transform.position;
			transform.position = Vector3.Lerp(transform.position, targetPosition , MoveDamping* Time.deltaTime);
			Vector3 delta = transform.position - oldPos;
			// The partner moves by the negative of this frame's step.
			OtherObject.transform.position += -delta;
			if(Vector3.Distance(transform.position, EndPosition) < 0.1f){
				InputManager.GetInstance().SetStatus(true);
				SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				this.enabled = false;
				OtherObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				OtherObject.enabled = false;
			}
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(EndPosition + transform.position, 0.1f);
	}

	bool isMouseWithinObject(Vector3 worldMousePosition){
		return collider.bounds.Contains(worldMousePosition);
	}


	private Vector3 worldMousePosition{
		get{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Only hits on the "ScreenToWorld" layer count. z is flattened to 0, and a miss
			// returns Vector3.zero.
			if(Physics.Raycast(ray,out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("ScreenToWorld"))){
				return new Vector3(hit.point.x, hit.point.y, 0);
			}
			return Vector3.zero;
		}
	}

}
