/*
 * Keeps this object on the cursor and turns left clicks into orders for the object named Boy. A
 * click in a 30 by 50 box standing on Boy scolds him. A click between the floor bounds walks him
 * there. Any other click is projected onto the nearer floor edge along the line from Boy.
 */
using UnityEngine;

public class Mouse : MonoBehaviour {
	static float m_cursorDepth = -110.0f;
	const float FLOOR_TOP = 58.0f;
	const float FLOOR_BOTTOM = -65.0f;
	/// <summary>
	/// This is static and set only in Start, so the static GetMousePos helpers need a started
	/// Mouse.
	/// </summary>
	static Camera m_camera;
	bool m_interacting = false;

	void Start() {
		m_camera = GameObject.Find("CameraMain").camera;
	}

	void Update() {
		this.transform.position = GetMousePos();

		// Mouse pointer delegation
		if (Input.GetMouseButtonDown (0)) {
			GameObject player = GameObject.Find("Boy");

			float hotWidth = 30;
			float hotHeight = 50;
			Rect hotCollider = new Rect(player.transform.position.x - hotWidth * 0.5f, player.transform.position.y, hotWidth, hotHeight);
			if (hotCollider.Contains(GetMousePos2d())) {
				player.GetComponent<Boy>().Scold();
			} else {

				Vector2 goal = GetMousePos2d();
				if (goal.y <= FLOOR_TOP && goal.y > FLOOR_BOTTOM) {
					player.GetComponent<Boy>().WalkTo(GetMousePos2d());
				} else {
					float deltaX = player.transform.position.x - goal.x;
					float deltaY = player.transform.position.y - goal.y;

					float deltaFloor;
					if (goal.y > FLOOR_TOP) {
						deltaFloor = player.transform.position.y - FLOOR_TOP;
					} else {
						deltaFloor = player.transform.position.y - FLOOR_BOTTOM;
					}

					// Atan2(deltaX, deltaY) measures from the vertical, so its tangent times the
					// vertical drop gives the horizontal offset. Example: with Boy at (0,0), a
					// click at (40,100) gives deltaFloor -58 and tan 0.4, so the goal is
					// (23.2,58).
					float angle = Mathf.Atan2(deltaX, deltaY);
					float tangentDeltaX = Mathf.Tan(angle) * deltaFloor;
					goal.x = player.transform.position.x - tangentDeltaX;
					goal.y = player.transform.position.y - deltaFloor;
					player.GetComponent<Boy>().WalkTo(goal);
				}
			}
		}
	}

	// Get the mouse position in the right depth of the world
	static public Vector3 GetMousePos() {
		Vector3 out_position = m_camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f));
		out_position.z = m_cursorDepth;
		return out_position;
	}

	static public Vector2 GetMousePos2d() {
		Vector3 out_position = m_camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f));
		return new Vector2(out_position.x, out_position.y);
	}

	public void SetInteracting( bool isInteracting ) {
		m_interacting = isInteracting;
	}

	public bool GetInteracting() {
		return m_interacting;
	}
	
}
