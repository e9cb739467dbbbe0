/*
 * Lets the player drag a revealed object with the mouse while the son is the controlled character.
 * A press over its collider starts a drag, and holding the button moves the object. Each held
 * frame turns the InputManager off, projects the mouse into the world and keeps only the enabled
 * axes. The object then eases toward that point, if it lies inside the movement bounds. Releasing
 * the button ends the drag and turns input back on.
 */
using UnityEngine;

public class PixelRevealMovable : PixelRevealable
{
    public Vector3 Axis = Vector3.up;
    public Bounds MovementBounds;
    public float MoveDamping;
    private Vector3 targetPosition;
    private bool isDragging = false;
    
    protected override void Start()
    {
        // MovementBounds is authored relative to the object, so this shifts it into world space
        // once.
        MovementBounds.center += transform.position;
        targetPosition = transform.position;
        base.Start();
    }
    
    void Update()
    {
        if (isRevealed && PlatformerController.GetControlled() == PlatformerController.GetSon())
        {
            if (Input.GetMouseButtonDown(0) && isMouseWithinObject(worldMousePosition))
            {
                isDragging = true;
            }
            else if (Input.GetMouseButton(0) && isDragging)
            {
	            InputManager.GetInstance().SetStatus(false);
	            
                Vector3 newTargetPos = worldMousePosition;
                // A zero Axis component pins that coordinate: with Axis (0,1,0) only y follows the
                // mouse.
                if (Axis.x == 0) newTargetPos.x = transform.position.x;
                if (Axis.y == 0) newTargetPos.y = transform.position.y;
                if (Axis.z == 0) newTargetPos.z = transform.position.z;

                // Targets outside the bounds are ignored, so the object keeps easing toward the
                // last valid target.
                if (MovementBounds.Contains(newTargetPos))
                {
                    targetPosition = newTargetPos;
                }
                // Each frame it closes MoveDamping*deltaTime of the gap: 5*0.02 gives a tenth.
                transform.position = Vector3.Lerp(transform.position, targetPosition, MoveDamping * Time.deltaTime);
            }
            else if (Input.GetMouseButtonUp(0) && isDragging)
            {
                isDragging = false;
                InputManager.GetInstance().SetStatus(true);
            }
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube( MovementBounds.center + transform.position, MovementBounds.size );
    }
    
    bool isMouseWithinObject(Vector3 worldMousePosition)
    {
        return collider.bounds.Contains(worldMousePosition);
    }
    
    Vector3 worldMousePosition
    {
    	//This can't be done for stereoscopic 3D environments...
        get
        {
            RaycastHit hit;
            // Only colliders on the ScreenToWorld layer are hit, and the result is flattened to z
            // 0.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("ScreenToWorld"))))
            {
                return new Vector3(hit.point.x, hit.point.y, 0);
            }
            // A missed ray yields the world origin as the candidate target.
            return Vector3.zero;
        }
    }
}
