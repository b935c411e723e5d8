/*
 * Stores data with a callback and fires the callback once the time since level load reaches the
 * entry's delay. Update must be called regularly, such as once per frame, to fire and drop due
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageTimeline<T>
{
	public delegate void DelegateMsg( T data );
	
	private class Message
	{
		public T 				m_data;
		public float			m_time;
		public DelegateMsg		m_callback;
	};
	
	private List<Message>		m_messages = new List<Message>();
	
	//////////////////////////////////////
	public void Add( T data, float delay, DelegateMsg callback ) 
	{
		// Entries are added at the front and Update scans from the back, so due entries fire in
		// the order they were added.
		m_messages.Insert( 0, new Message{ m_data = data, m_callback = callback, m_time = Time.timeSinceLevelLoad + delay} );
	}
	
	//////////////////////////////////////
	public void Update()
	{
		for(int i = m_messages.Count-1; i >= 0; --i)
		{
			Message msg = m_messages[i];
			
			if(Time.timeSinceLevelLoad >= msg.m_time)
			{
				m_messages.RemoveAt( i );
				
				msg.m_callback( msg.m_data );
			}
		}		
	}
}
