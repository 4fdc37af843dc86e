/*
 * Spawns debris and fire effects at a list of positions as health falls past evenly spaced
 * thresholds. Awake derives the first threshold from Health's maximum and subscribes OnDamage to
 * damage events through the eventer. Each qualifying hit lowers the threshold by one chunk and
 * uses up the next position. An optional final effect fires once when health reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Feedback_Damage : MonoBehaviour {

    public int TotalFeedback = 2;

    private Health HealthComp;

    private Eventer m_Eventer;

    private int MaxHealth;

    private int CurrentHealthChunck;

    public bool FeedbackAtZeroHP;

    public ParticleSystem DebrisFeedback;
    public Transform Fire;
    public List<FireFeedbackPos> FirePositions;
    private int FireFeedbackIndex = 0;

    [System.Serializable]
    public class FireFeedbackPos
    {
        public Transform trans;
    }

    bool FeedbackAtZeroHPCreated;
	// Use this for initialization
	void Awake () 
    {
        HealthComp = GetComponent<Health>();
        MaxHealth = HealthComp.MaxHealth;
        // Integer division, so TotalFeedback must be nonzero: with MaxHealth 100 and TotalFeedback
        // 2 the chunk is 50 and the first threshold 50.
        int chunkSize = MaxHealth / TotalFeedback;
        CurrentHealthChunck = MaxHealth - chunkSize;
        m_Eventer = this.GetEventer();
        m_Eventer.Connect<DamageEventArg>("DamageEvent", OnDamage);
	}
	
    private void CreateDebrisFeedback()
    {
        // Uses the current index before CreateFireFeedback increments it; past the last position
        // no debris is spawned, as no fire is.
        if (FireFeedbackIndex < FirePositions.Count)
        {
            Instantiate(DebrisFeedback, FirePositions[FireFeedbackIndex].trans.position, transform.rotation);
        }
    }

    private void CreateFireFeedback()
    {
        if (FireFeedbackIndex < FirePositions.Count)
        {
            Transform Pos = FirePositions[FireFeedbackIndex].trans;

            Transform _fire;
            _fire = Instantiate(Fire, Pos.position, Pos.rotation) as Transform;
            _fire.SetParent(Pos);

            FireFeedbackIndex++;
        }
    }

    private bool CheckConditions()
    {
        int chunkSize = MaxHealth / TotalFeedback;

        // Health must stay above zero here; zero is handled by the separate branch in OnDamage.
        // Only one threshold passes per event: with chunk 30, a hit from 100 to 10 fires once and
        // leaves the threshold at 40, so the next damage event fires again.
        if (HealthComp.GetCurrentHealth() <= CurrentHealthChunck && HealthComp.GetCurrentHealth() > 0)
        {
            CurrentHealthChunck -= chunkSize;
            return true;
        }
        return false;
    }

    void OnDamage(DamageEventArg args)
    {
        if (CheckConditions())
        {
            CreateDebrisFeedback();
            CreateFireFeedback();
        }
        else if (FeedbackAtZeroHP && !FeedbackAtZeroHPCreated)
        {
            if (HealthComp.GetCurrentHealth() <= 0)
            {
                CreateDebrisFeedback();
                CreateFireFeedback();

                FeedbackAtZeroHPCreated = true;
            }
        }
    }
}
