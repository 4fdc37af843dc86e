/*
 * Shows a building segment's health as this sprite's fill each frame and, whenever it falls below
 * the previous frame's value, queues red flashes that return to a red-to-green color for that
 * health.
 */
using UnityEngine;


public class SegmentHealth : MonoBehaviour {
	
	public BuildingSegment.Segment Section;
	
	private UISprite	m_Sprite;
	private float		m_PrevHealth;
	
	// Use this for initialization
	void Awake () {
		m_Sprite = this.GetComponent<UISprite>();
	}
	
	// Use this for initialization
	void Start () {
		m_PrevHealth = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		float NewHealth = BuildingSegment.GetSegmentHeath(Section);
		// Infinite readings are skipped and leave m_PrevHealth as it was; since it starts at 0, a
		// first non-negative reading does not flash.
		if(!float.IsInfinity(NewHealth))
		{
			Color TargetColor = Color.Lerp(Color.red, Color.green, BuildingSegment.GetSegmentHeath(Section));
			
			m_Sprite.alpha = 0.75f;
			m_Sprite.fillAmount = BuildingSegment.GetSegmentHeath(Section);
			
			if(m_PrevHealth > NewHealth)
			{
				Actions Anim = UnityTool.MakeComponentReferance<Actions>(gameObject);
				ActionList.IActionGroup AnimSeq = Anim.AddActionSequence();
				// Five red-and-back passes of 0.8 s each make the flash last 4 s.
				for(uint i=0; i<5; ++i)
				{
					AnimSeq.AddActionColor(m_Sprite, "color", Color.red, 0.4f, ActionList.EaseFunctions.Linear);
					AnimSeq.AddActionColor(m_Sprite, "color", TargetColor, 0.4f, ActionList.EaseFunctions.Linear);
				}
			}
			
			m_PrevHealth = NewHealth;
		}
	}
}
