/*
 * Tracks hit points and blocks damage while any named invincibility source is active. Damage that
 * gets through lowers health, never below zero, and sends OnKilled or OnDamaged up the hierarchy.
 * Timed sources count down in Update.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bundles one hit. The whole object is the message parameter of OnKilled and OnDamaged, so
/// receivers get the amount, knockback, stun, source, owner and direction.
/// </summary>
public class DamageInfo {
	public float m_amount;
	public float m_knockbackMultiplier = 1.0f;
	public float m_stunTime;
	public GameObject m_source;
	public GameObject m_sourceOwner;
	public Vector2 m_direction;

	public DamageInfo(float amount, float knockbackMultiplier, float stunTime, GameObject source, GameObject sourceOwner, Vector2 direction) {
		m_amount = amount;
		m_knockbackMultiplier = knockbackMultiplier;
		m_stunTime = stunTime;
		m_source = source;
		m_sourceOwner = sourceOwner;
		m_direction = direction;
	}
}

public class Health : MonoBehaviour {

	[SerializeField] float m_healthMax;
	float m_healthCurrent;

	/// <summary>
	/// Maps each source name to its remaining seconds. A value of 0 never counts down, so that
	/// source lasts until StopInvincibility removes it.
	/// </summary>
	Dictionary<string, float> m_invincibilityList = new Dictionary<string, float>();

	static readonly string ANIM_SOURCE = "ANIM";

	public float GetHealthCurrent() {
		return m_healthCurrent;
	}

	public float GetHealthMax() {
		return m_healthMax;
	}

	public void AnimStartInvincibility() {
		StartInvincibility(ANIM_SOURCE);
	}

    	public void AnimStopInvincibility() {
		StopInvincibility(ANIM_SOURCE);
	}

	/// <summary>
	/// Dictionary.Add throws if this source is already active, so a name must be stopped before it
	/// is started again.
	/// </summary>
	public void StartInvincibility(string source) {
		m_invincibilityList.Add(source, 0);
	}

	public void StartInvincibility(string source, float time) {
		m_invincibilityList.Add(source, time);
	}

	public void StopInvincibility(string source) {
		m_invincibilityList.Remove(source);
	}

	public bool Damage(DamageInfo damage) {
		// Any active source blocks all damage, and so does being dead already, so OnKilled goes out
		// once. False tells the caller nothing was applied.
		if (m_invincibilityList.Count > 0 || IsDead()) {
			return false;
		}

		m_healthCurrent -= damage.m_amount;
		// Example: 10 health taking 25 damage ends at 0 and sends OnKilled.
		m_healthCurrent = Mathf.Max(0, m_healthCurrent);

		//Things listening for the OnKilled message will get the damage that killed this object as a param
		if (m_healthCurrent <= 0.0f) {
			SendMessageUpwards("OnKilled", damage, SendMessageOptions.DontRequireReceiver);
		}
		else {
			SendMessageUpwards("OnDamaged", damage, SendMessageOptions.DontRequireReceiver);
		}

		return true;
	}

	/// <summary>
	/// There is no dead check here, so healing at zero health makes IsAlive true again; the result
	/// is capped at m_healthMax.
	/// </summary>
	public void Heal(float amount) {
		m_healthCurrent += amount;
		m_healthCurrent = Mathf.Min(m_healthCurrent, m_healthMax);
	}

	public bool IsAlive() {
		return m_healthCurrent > 0;
	}

	public bool IsDead() {
		return m_healthCurrent <= 0;
	}

	/// <summary>
	/// Health is 0 until Start runs, so IsDead is true before then. Replacing the dictionary drops
	/// any earlier sources.
	/// </summary>
	void Start() {
		m_healthCurrent = m_healthMax;
		m_invincibilityList = new Dictionary<string, float>();

		StartInvincibility("spawned", 0.5f);
	}

	void Update() {
		// The keys are copied first because entries are changed inside the loop. Example: 0.5 s
		// with a deltaTime of 0.02 expires after 25 frames.
		List<string> keys = new List<string>(m_invincibilityList.Keys);
		foreach (string key in keys) {
			float value = m_invincibilityList[key];

			if (value > 0) {
				value -= Time.deltaTime;

				if (value <= 0) {
					m_invincibilityList.Remove(key);
				}
				else {
					m_invincibilityList[key] = value;
				}
			}
		}
	}
}
