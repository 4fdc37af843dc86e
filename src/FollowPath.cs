/*
 * Starts an iTween move along the named iTweenPath when the object starts. Orientation, duration,
 * loop type and ease type come from the inspector fields, passed in one option table.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable

public class FollowPath : MonoBehaviour 
{
	private Hashtable m_CommandList = new Hashtable();
	
	public bool m_OrientToPath;
	public string m_PathName = "None";
	public float m_Duration = 5.0f;
	public iTween.EaseType m_EaseType = iTween.EaseType.linear;
	public iTween.LoopType m_LoopType = iTween.LoopType.loop;

	
	void Start()
	{
		// Hashtable.Add throws on a repeated key, so this table is filled only once.
		m_CommandList.Add("orienttopath", m_OrientToPath);
		m_CommandList.Add("path", iTweenPath.GetPath(m_PathName));
		m_CommandList.Add("time", m_Duration);
		m_CommandList.Add("looptype", m_LoopType);
		m_CommandList.Add("easetype", m_EaseType);
		
		iTween.MoveTo(gameObject, m_CommandList);
	}
}
