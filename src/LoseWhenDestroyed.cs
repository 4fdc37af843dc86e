/*
 * When this object's Health reports a "DeathEvent", sends "PlayerLossEvent" to an object tagged
 * trackerTagName. If no such object existed at Start, it prints an error instead.
 */
using UnityEngine;

public class LoseWhenDestroyed: MonoBehaviour
{
    Health health;
    GameObject tracker;

    public string trackerTagName = "Tracker";
    
    void Start() {
        health = GetComponent<Health>();
        tracker = GameObject.FindGameObjectWithTag(trackerTagName);

        // Without a Health component nothing is connected, so death never triggers a loss.
        if (health != null) {
            ZeroInUnityExtenders.GetEventer(health).Connect<DeathEventArg>("DeathEvent", OnDeath);
        }
    }

    void OnDeath(DeathEventArg eventArg) {
        if (tracker != null) {
            PlayerLossEventArg lossInfo = new PlayerLossEventArg();

            tracker.GetComponent<Eventer>().Dispatch("PlayerLossEvent", lossInfo);
        }
        else {
            print ("ERROR: no tracker in level!");
        }
    }
}
