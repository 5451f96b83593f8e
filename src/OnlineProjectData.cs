/*
 * Holds one online project's name and raw project text, and works out its access mode and owning
 * user from that text once, in the constructor. The getters and mode checks then read only those
 * cached fields.
 */
using UnityEngine;

public class OnlineProjectData
{
	////
	// Access Status
	////

	public enum Mode
	{
		Private,
		PublicEditable,
		Public,

		_MAX
	}

	private Mode m_iMode;
	private string m_sName = string.Empty;
	private string m_sProject = string.Empty;
	private string m_sUser = string.Empty;


	public OnlineProjectData( string sName, string sProject )
	{
		m_sName = sName;
		m_sProject = sProject;

		// ModeFromString throws on a null project string, and so does the Contains call just
		// below.
		m_iMode = ModeFromString( sProject );

		if( sProject.Contains( "User" ) )
		{
			// The user is the text between the first pair of double quotes after the first "User".
			// For example, User "abc" gives abc.
			int defIdx	= sProject.IndexOf( "User" );
			int qStart	= sProject.IndexOf( "\"", defIdx );
			int qEnd	= sProject.IndexOf( "\"", qStart + 1 );
			m_sUser		= sProject.Substring( qStart + 1, qEnd - qStart - 1 );
		}
	}

	public string GetName()
	{
		return m_sName;
	}

	public string GetProject()
	{
		return m_sProject;
	}

	public string GetUser()
	{
		return m_sUser;
	}

	public bool IsPrivate()
	{
		return m_iMode == Mode.Private;
	}
	public bool IsPublic()
	{
		return m_iMode == Mode.Public;
	}
	public bool IsPublicEditable()
	{
		return m_iMode == Mode.PublicEditable;
	}
	
	public static Mode ModeFromString( string str )
	{
		// Modes are tested in enum order and the first whose name occurs anywhere in the string
		// wins. So "PublicEditable" matches PublicEditable before the shorter Public is tried, and
		// text naming no mode falls back to Private.
		for( Mode i = (Mode)0; i < Mode._MAX; i++ )
		{
			if( str.Contains( "" + i ) ) return i;
		}

		return Mode.Private;
	}
}
