/*
 * Heals an object named TargetName while it stays inside this trigger, and draws a line to it.
 * Enter and exit set the in-range flag that Update reads to choose the line end. They also reset
 * the timer that OnTriggerStay counts up until HealDelay passes.
 */
using UnityEngine;

public class HealOnCollision : MonoBehaviour {

    private float timer;
    public float HealDelay = 1f;
    public int HealAmnt = 1;

    private LineRenderer m_LineRenderer;
    private bool m_TargetInRange;
    private GameObject m_Target;
    private Vector3 m_CurrentLinePos = Vector3.zero;

    public string TargetName = "PlayerHull";

	// Use this for initialization
	void Start () {

        m_LineRenderer = GetComponent<LineRenderer>();

        if (m_LineRenderer)
        {
            m_LineRenderer.SetPosition(0, transform.position);
            m_CurrentLinePos = transform.position;
            m_LineRenderer.SetPosition(1, m_CurrentLinePos);
            m_Target = GameObject.Find(TargetName);
        }

        m_TargetInRange = false;
    }
	
	// Update is called once per frame
	void Update () {
	    
        if(m_LineRenderer)
        {
            // Animate line
            if (m_TargetInRange && m_Target)
            {
                // With t = 1, Lerp returns the end point itself, so the line end snaps to the
                // target every frame instead of easing.
                m_CurrentLinePos = Vector3.Lerp(m_CurrentLinePos, m_Target.transform.position, 1f);
            }
            else
            {
                m_CurrentLinePos = Vector3.Lerp(m_CurrentLinePos, this.transform.position, 1f);
            }

            m_LineRenderer.SetPosition(1, m_CurrentLinePos);
        }

	}

    void OnTriggerStay(Collider other) 
    {
        if (other.name == TargetName)
        {            
            // The heal fires on the first stay after timer exceeds HealDelay. The firing step adds
            // no time, because timer resets instead.
            if (timer > HealDelay)
            {
                HealEventArg arg = new HealEventArg();
                arg.Amnt = HealAmnt;
                // The collider's parent must carry an Eventer, since the heal is dispatched there
                // rather than on the collider.
                other.transform.parent.GetComponent<Eventer>().Dispatch("HealEvent", arg);
	            timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
            }
            
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == TargetName)
        {
            timer = 0;
            m_TargetInRange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == TargetName)
        {
            timer = 0;
            m_TargetInRange = false;
        }
    }

}
