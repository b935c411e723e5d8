/*
 * Spawns a random number of children at start, each picked from a weighted list. UpdateChances
 * sums the weights into m_totalChance, and a pick draws a value in that range and walks the list
 * until the running sum passes it. Each spawn gets a random offset, Z rotation and scale from its
 * item, and becomes a child.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnItem {
	[HideInInspector]
	public GameObject m_object;

	[HideInInspector]
	public float m_chance = 100;
	public MinMaxRange m_offsetX = new MinMaxRange(0);
	public MinMaxRange m_offsetY = new MinMaxRange(0);
	public MinMaxRange m_angle = new MinMaxRange(0);
	public MinMaxRange m_scaleX = new MinMaxRange(1);
	public MinMaxRange m_scaleY = new MinMaxRange(1);
}

public class SpawnGroup : MonoBehaviour {
	public List<SpawnItem> m_items;
	public MinMaxRange m_numToSpawn = new MinMaxRange(1);

	public float m_totalChance;

	
	void Start() {
		UpdateChances();
		for (int i = 0; i < (int)m_numToSpawn; i++) {
			// GetSpawnItem returns null when no item matches, for example when m_items is empty, and
			// then nothing is spawned for this pick.
			SpawnItem item = GetSpawnItem();
			if (item == null) {
				continue;
			}
			GameObject spawned = (GameObject)Instantiate(item.m_object, transform.position + new Vector3(item.m_offsetX.GetRandom(), item.m_offsetY.GetRandom(), 0), transform.rotation);
			spawned.transform.eulerAngles = spawned.transform.eulerAngles +  Vector3.forward * item.m_angle;
			spawned.transform.localScale = new Vector3(item.m_scaleX, item.m_scaleY, 1);
			spawned.transform.parent = transform;
		}
	}
	
	void Update() {
	
	}

	public void UpdateChances() {
		m_totalChance = 0;
		foreach(SpawnItem item in m_items) {
			m_totalChance += item.m_chance;
		}

		// If all weights are zero, the total becomes 1 while every running sum stays 0, so no draw
		// selects an item and picks return null.
		if (m_totalChance <= 0) {
			m_totalChance = 1;
		}
	}

	public GameObject GetObject() {

		float value = Random.Range(0.0f, m_totalChance);
		float accumChance = 0;
		foreach(SpawnItem item in m_items) {
			accumChance += item.m_chance;
			if (value < accumChance) {
				return item.m_object;
			}
		}

		return null;
	}

	public SpawnItem GetSpawnItem() {
		
		// Example: chances 30 and 70 give a total of 100. A draw of 45 passes the first sum of 30
		// and stops at the second item, with a sum of 100.
		float value = Random.Range(0.0f, m_totalChance);
		float accumChance = 0;
		foreach(SpawnItem item in m_items) {
			accumChance += item.m_chance;
			if (value < accumChance) {
				return item;
			}
		}
		
		return null;
	}
}
