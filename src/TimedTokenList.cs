/*
 * Keys tokens by source name, so adding a name that is already held replaces its time. Each Update
 * counts timed tokens down by the smoothed frame delta.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps named tokens, each either permanent (time 0) or expiring after a time. Update returns TRUE while any token remains.
/// </summary>
public class TimedTokenList
{
	Dictionary<string, float>	m_list = new Dictionary<string, float>();
	
	//////////////////////////////////////
	public TimedTokenList()
	{
		
	}
	
	//////////////////////////////////////
	public void Add(string source)
	{
		// Zero means permanent: Update never counts it down, so only Remove clears it.
		m_list[source] = 0.0f;
	}
	
	//////////////////////////////////////
	public void Add(string source, float time)
	{
		m_list[source] = time;
	}
	
	//////////////////////////////////////
	public void Remove(string source)
	{
		m_list.Remove(source);
	}
	
	//////////////////////////////////////
	public bool Empty()
	{
		return (m_list.Count == 0);
	}
	
	//////////////////////////////////////
	public int Count()
	{
		return m_list.Count;
	}
	
	//////////////////////////////////////
	public bool Update()
	{
		// The keys are copied first because the loop removes and overwrites entries.
		List<string>	keys = new List<string>( m_list.Keys );
		
		foreach(var key in keys)
		{
			float	time = m_list[ key ];
			
			// Negative times also fail this test, so they stay like permanent tokens.
			if(time > 0.0f)
			{
				time -= Time.smoothDeltaTime;
				// For example, 0.05 left minus a 0.1 delta gives -0.05, so the token is removed.
				if(time <= 0.0f)
				{
					m_list.Remove( key );
				}
				else
				{
					m_list[key] = time;
				}
			}
		}
		
		return (m_list.Count > 0);
	}
}
