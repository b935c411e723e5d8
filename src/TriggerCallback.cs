/*
 * Passes collision and trigger entry events on. Each event is sent to the parent as a
 * CollisionCallback or TriggerCallback message, then given to the registered delegate, if any.
 * Each setter replaces the previous delegate rather than adding to it.
 */
using UnityEngine;

public class TriggerCallback : MonoBehaviour {
	public delegate void DelegateOnCollision( Collision collision );
	public delegate void DelegateOnTrigger( Collider other );

	public void SetDelegateOnCollisionEnter( DelegateOnCollision delegateOnCollisionEnter) {
		m_delegateOnCollisionEnter = delegateOnCollisionEnter;
	}

	public void SetDelegateOnTriggerEnter( DelegateOnTrigger delegateOnTriggerEnter) {
		m_delegateOnTriggerEnter = delegateOnTriggerEnter;
	}

	DelegateOnCollision		m_delegateOnCollisionEnter;
	DelegateOnTrigger		m_delegateOnTriggerEnter;

	void Start() {
	
	}
	
	void Update() {
	
	}

	void OnCollisionEnter(Collision collision) {
		if (transform.parent != null) {
			transform.parent.SendMessage("CollisionCallback", collision);
		}
		if( m_delegateOnCollisionEnter != null ) {
			m_delegateOnCollisionEnter( collision );
		}
	}

	void OnTriggerEnter(Collider other) {
		if (transform.parent != null) {
			transform.parent.SendMessage("TriggerCallback", other);
		}
		if( m_delegateOnTriggerEnter != null ) {
			m_delegateOnTriggerEnter( other );
		}
	}
}
