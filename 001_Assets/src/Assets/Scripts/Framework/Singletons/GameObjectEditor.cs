/*
 * Draws a debug inspector while the edit console variable is non-zero. On the left is a
 * filterable, scrollable list of every active GameObject, which is fetched again on each call. For
 * the picked object, a panel on the right lists each component's public properties and fields with
 * their current values. Float and bool fields can be edited in place through reflection, while
 * other members are read-only labels. Setting the variable to 0 clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class GameObjectEditor : GameSystem
{
	private GameObject m_selectedObject = null;
	private ConsoleVariable m_enabled = new ConsoleVariable( "edit" );
	private Vector2 m_scrollPos = Vector2.zero;
	private Vector2 m_objectScrollPos = Vector2.zero;
	
	private string m_searchTerm = string.Empty;
	private string m_objectSearchTerm = string.Empty;
	
	public override void OnDrawDebugGUI()
	{
		if ( m_enabled.Integer == 0 )
		{
			if ( m_selectedObject != null )
			{
				m_selectedObject = null;
			}
			return;
		}
		
		GameObject[] t = Object.FindObjectsOfType( typeof(GameObject) ) as GameObject[];
		float height = 25;
		
		Rect totalRect = new Rect( 5, Screen.height*0.5f, 300, Screen.height*0.5f );
		GUI.Box( totalRect, string.Empty );
		
		m_searchTerm = GUI.TextField( new Rect( totalRect.x+5, totalRect.y+2, totalRect.width-10, 20 ), m_searchTerm );
		// The filter is a case-sensitive substring match on names; an empty term lists every
		// object.
		if ( m_searchTerm.Length > 0 )
		{
			List<GameObject> l = new List<GameObject>();
			foreach ( GameObject g in t )
			{
				if ( g.name.Contains( m_searchTerm ) == true )
				{
					l.Add( g );
				}
			}
			
			t = l.ToArray();
		}
		
		// Rows are 20 units tall, so the scroll content is 20 per listed object; for example, 50
		// matches give a height of 1000.
		float fDataHeight = 20 * t.Length;
		Rect dataRect = new Rect( 0, 0, 300, fDataHeight );
		
		// Moves the scroll view below the 25-unit row that holds the search field.
		totalRect.y += height;
		totalRect.height -= height;
		m_scrollPos = GUI.BeginScrollView( totalRect, m_scrollPos, dataRect );
		
		int index = 0;
		foreach ( GameObject go in t )
		{
			float yPos = index*20;
			if ( GUI.Button( new Rect( 5, yPos, 280, 20 ), go.name ) == true )
			{
				Logging.Log( "EDIT OBJECT: " + go.name );
				m_selectedObject = go;
			}
			index++;
		}
		
		
		
		GUI.EndScrollView();
		
		if ( m_selectedObject != null )
		{
			Rect objectRect = new Rect( Screen.width*0.5f, Screen.height*0.5f, Screen.width*0.5f, Screen.height*0.5f );
			GUI.Box( objectRect, string.Empty );
			GUI.Box( objectRect, m_selectedObject.name );
			
			m_objectSearchTerm = GUI.TextField( new Rect( objectRect.x+5f, objectRect.y+2, objectRect.width*0.35f, 20 ), m_objectSearchTerm );
			
			float fYStart = 25f;
			objectRect.y += fYStart;
			objectRect.height -= fYStart;
			
		
			Component[] components = m_selectedObject.GetComponents(typeof(Component));
			// Row count used to size the inner scroll area: one header per component, plus every
			// property and field, or only those whose names match the member search term.
			int nObjects = components.Length;
			
			foreach ( Component c in components )
			{
				FieldInfo[] fields   = c.GetType().GetFields();
				PropertyInfo[] props = c.GetType().GetProperties();
				
				if ( m_objectSearchTerm.Length > 0 )
				{
					foreach ( FieldInfo f in fields )
					{
						if ( f.Name.Contains( m_objectSearchTerm ) == true )
						{
							nObjects++;
						}
					}
					
					foreach ( PropertyInfo p in props )
					{
						if ( p.Name.Contains( m_objectSearchTerm ) == true )
						{
							nObjects++;
						}
					}
				}
				else
				{
					nObjects += fields.Length + props.Length;
				}
			}
			
			float fInnerViewHeight = 20 * nObjects;
			// The inner content uses objectRect's origin, and the rows below are placed at the
			// same offsets, so the content and rows line up.
			Rect innerRect = new Rect( objectRect.x, objectRect.y, objectRect.width, fInnerViewHeight );
			
			
			m_objectScrollPos = GUI.BeginScrollView( objectRect, m_objectScrollPos, innerRect );
			
			index = 0;
			foreach ( Component c in components )
			{
				GUI.color = Color.cyan;
				GUI.Label( new Rect( objectRect.x, objectRect.y+index*20, objectRect.width, 20 ), "["+c.GetType().ToString()+"]" );
				GUI.color = Color.white;
				index++;
				
				PropertyInfo[] props = c.GetType().GetProperties();
				
				foreach ( PropertyInfo p in props )
				{			
					if ( m_objectSearchTerm.Length > 0 && p.Name.Contains( m_objectSearchTerm ) == false )
					{
						continue;
					}
					
					// A property whose getter throws, or whose value is null so that ToString
					// fails, gets no row; index only advances after a row is drawn.
					try
					{
						GUI.color = new Color( 0.8f, 0.6f, 0.8f, 1 ); // Lavender
						Rect memberRect = new Rect( objectRect.x, objectRect.y+index*20, objectRect.width, 20 );
						
						string valStr = p.GetValue( c, null ).ToString();
				
						GUI.Label( memberRect, "  "+p.Name+" = "+valStr );
						
						index++;
					}
					catch ( System.Exception e )
					{
						Logging.LogNoOp( string.Empty+e );
					}
				}
				
				Color varColor = new Color( 1, 0.5f, 0, 1 ); // Orange
				
				FieldInfo[] fields = c.GetType().GetFields();
				
				foreach ( FieldInfo f in fields )
				{
					if ( m_objectSearchTerm.Length > 0 && f.Name.Contains( m_objectSearchTerm ) == false )
					{
						continue;
					}
					
					try
					{
						GUI.color = varColor;
						Rect memberRect = new Rect( objectRect.x, objectRect.y+index*20, objectRect.width, 20 );
						
						string valStr = f.GetValue( c ).ToString();
						if ( f.FieldType == typeof(float) )
						{
							Rect labelRect = new Rect( memberRect.x, memberRect.y, memberRect.width*0.75f, memberRect.height );
						
							GUI.Label( labelRect, "  "+f.Name );
							
							GUI.color = Color.white;
							Rect valueRect = new Rect( memberRect.x + memberRect.width*0.75f, memberRect.y, memberRect.width*0.25f, memberRect.height );
							
							// The text is limited to 25 characters. When the text changes, it is
							// parsed by StringToFloat, with the current value as the second
							// argument, and written back to the field.
							string val = GUI.TextField( valueRect, valStr, 25 );
							if ( valStr != val )
							{
								float fVal = StringUtils.StringToFloat( val, (float)f.GetValue( c ) );
								f.SetValue( c, fVal );
							}
						}
						else if ( f.FieldType == typeof(bool) )
						{
							Rect labelRect = new Rect( memberRect.x, memberRect.y, memberRect.width*0.75f, memberRect.height );
						
							GUI.Label( labelRect, "  "+f.Name );
							
							bool bVal = (bool)f.GetValue( c );
							
							GUI.color = Color.white;
							Rect valueRect = new Rect( memberRect.x + memberRect.width*0.75f, memberRect.y, memberRect.width*0.25f, memberRect.height );
							
							// The toggle writes back only when it differs from the current value.
							bool val = GUI.Toggle( valueRect, bVal, string.Empty );
							if ( bVal != val )
							{
								f.SetValue( c, val );
							}
						}
						else
						{
							// Fields of any other type are shown as read-only text.
							GUI.Label( memberRect, "  "+f.Name+" = "+valStr );
						}
						
						index++;
					}
					catch ( System.Exception e )
					{
						Logging.LogNoOp( string.Empty+e );
					}
				}
			}
			
			GUI.color = Color.white;
			GUI.EndScrollView();
		}
	}
}
