using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds shape data only. It has no per-frame behaviour of its own.
/// </summary>
public class CollisionShape2D : MonoBehaviour
{
	// Inspector
	public List<Vector2>	m_points;		// Points that make up the collision shape
	public Mesh				m_visualMesh;	// Used for debugging in the editor
	public Mesh				m_collisionMesh;// Actual collision mesh



	protected void Start()
	{
	}
	
	protected void Update()
	{
	}
}
