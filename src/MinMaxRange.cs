using UnityEngine;

/// <summary>
/// A value picked between m_min and m_max, or m_min alone when there is no max. The value is
/// rolled on construction and again by Randomise; the float conversion returns it.
/// </summary>
[System.Serializable]
public class MinMaxRange
{
	public float	m_min;
	public float	m_max;
	public bool		m_hasMax;
	[SerializeField] private float	m_value;



	public MinMaxRange( float value )
	{
		m_min = value;
		m_max = value;
		Randomise();
	}

	public MinMaxRange( float min, float max )
	{
		m_min = min;
		m_max = max;
		m_hasMax = true;
		Randomise();
	}

	public float GetRandom()
	{
		return m_hasMax ? Random.Range( m_min, m_max ) : m_min;
	}

	public void Randomise()
	{
		m_value = GetRandom();
	}

	public static implicit operator float( MinMaxRange range )
	{
		return range.m_value;
	}
}
