/*
 * Serializable holder of an object, number and string used as message arguments.
 */
using UnityEngine;

[System.Serializable]
public class MsgParams
{
	public GameObject m_object;
	public float m_float;
	public string m_string = string.Empty;
}
