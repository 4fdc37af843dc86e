using UnityEngine;
using System.Collections;

/// <summary>
/// Pans a skillslot out of the way so another panel can be put in its place
/// </summary>
public class ExperimentalSliding : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// The panel target.  Pivot will occur with current object when
	/// called
	/// </summary>
	public GameObject m_PanelTarget;

	/// <summary>
	/// The type of the loop.
	/// </summary>
	public iTween.LoopType m_LoopType;

	/// <summary>
	/// The duration of the slide
	/// </summary>
	public float m_Duration = 0.65f;

	/// <summary>
	/// Use the local transform coordinates for the slide
	/// </summary>
	/// <value>if set to <c>true</c> [use local transform coordinates].</value>
	private bool m_UseLocalCoordinates = true;

	/// <summary>
	/// The type of the ease.
	/// </summary>
	public iTween.EaseType m_EaseType = iTween.EaseType.easeInOutCubic;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
	}

	void Update ()
	{
	
	}

	/// <summary>
	/// Initiates the panel sawp.
	/// </summary>
	public void InitiatePanelSawp()
	{
		//the hastable index to move the slot panel out of the way
		Hashtable parTable = new Hashtable();
		// Both tweens read start positions before either move begins, so the two objects trade
		// places.
		parTable.Add("islocal", m_UseLocalCoordinates);
		parTable.Add ("position", m_PanelTarget.transform.localPosition);
		parTable.Add("time", m_Duration);
		parTable.Add("easetype", m_EaseType);
		// The parent of this object is moved, not this object itself.
		iTween.MoveTo(this.gameObject.transform.parent.gameObject,parTable);

		//the hashtable index to move the panel into place
		parTable = new Hashtable();
		parTable.Add("islocal", m_UseLocalCoordinates);
		// Read before the first tween updates, so the target gets the parent's original position.
		parTable.Add ("position", this.gameObject.transform.parent.localPosition);
		parTable.Add("time", m_Duration);
		parTable.Add("easetype", m_EaseType);
		iTween.MoveTo(m_PanelTarget,parTable);
	}

	
}
