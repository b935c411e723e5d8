/*
 * Moves a particle in a straight line with optional acceleration and damping, and can leave copies
 * of a trail object behind. The direction comes from an Effect's original rotation if one is
 * present, otherwise from the rotation and horizontal flip. Copies drop at distance steps, on a
 * random timer, or both.
 */
using UnityEngine;

public class ParticleMotion : MonoBehaviour {
	[SerializeField] MinMaxRange m_speed = new MinMaxRange(150);
	[SerializeField] MinMaxRange m_speedMax = new MinMaxRange(0);
	[SerializeField] float m_accelleration;
	[SerializeField] GameObject m_trailObject;
	[SerializeField] MinMaxRange m_trailDropDistance = new MinMaxRange(50);
	[SerializeField] MinMaxRange m_trailDropTime = new MinMaxRange(0);

	Vector2 m_velocity;
	Vector2 m_direction;

	float m_dropTimer;

	Vector2 m_lastDropPos;

	static readonly float MAX_RANGE_SQR = 160000;	//400 squared

	void Start() {
		Effect effect = GetComponent<Effect>();
		if(effect) {
			m_direction = effect.GetOriginalRotation() * Vector3.right;
		} else {
			m_direction = transform.rotation * (transform.localScale.x > 0 ? Vector3.right : Vector3.left);
		}
		m_velocity = m_direction * m_speed;

		if (m_trailObject != null) {
			m_lastDropPos = transform.position;
			m_dropTimer = m_trailDropTime.GetRandom();
		}
	}
	
	void Update() {
		m_velocity += m_direction * m_accelleration * Time.deltaTime;

		//velocity += may damp
		float damping = m_accelleration != 0 && m_speedMax != 0 ? m_accelleration / m_speedMax : 0;
		m_velocity += (-m_velocity) * damping * Time.deltaTime;

		transform.position += ((Vector3) m_velocity) * Time.deltaTime;

		if (m_trailObject != null) {
			//time to drop more particles?
			if (m_trailDropDistance.m_min > 0) {
				bool bRandomise = false;

				//are we abit away from where we last dropped?
				float min = m_trailDropDistance != 0 ? m_trailDropDistance * m_trailDropDistance : 0;
				// The last drop point steps toward the particle by the drop distance. Example:
				// moving 120 units with a distance of 50 drops two copies this frame.
				while (((Vector2)transform.position - m_lastDropPos).sqrMagnitude > min) {
					//do a drop
					m_lastDropPos = m_lastDropPos + (((Vector2)transform.position - m_lastDropPos).normalized * m_trailDropDistance);
					Drop(m_lastDropPos);
					bRandomise = true;
				}

				if (bRandomise) {
					m_trailDropDistance.Randomise();
				}
			}

			// Every Drop restarts this timer, so distance drops delay timed ones. A random time of
			// 0 stops timed drops.
			if (m_dropTimer > 0) {
				m_dropTimer -= Time.deltaTime;
				if (m_dropTimer <= 0) {
					Drop(transform.position);
				}
			}
		}
	}

	void Drop(Vector2 pos) {
		GameObject spawned = (GameObject)Instantiate(m_trailObject, pos, transform.rotation);
		spawned.transform.localScale = transform.localScale;

		SendMessage("MsgOnObjectSpawn", spawned, SendMessageOptions.DontRequireReceiver);

		m_lastDropPos = pos;
		m_dropTimer = m_trailDropTime.GetRandom();
	}
}
