/*
 * Ends the game by switching scenes through the object named ScreenFader: to GameWonLevel on
 * PlayerVictoryEvent, and to GameOverLevel on PlayerLossEvent or when every building segment's
 * health is at or below zero. The health check runs every frame, so the loss handler is called
 * again on each frame while that condition holds.
 */
using UnityEngine;

public class Tracker : MonoBehaviour
{
    public string GameWonLevel = "GameWon";
    public string GameOverLevel = "MainMenu";

    void Start()
    {
        this.GetEventer().Connect<PlayerVictoryEvent>("PlayerVictoryEvent", this.OnPlayerVictory);
        this.GetEventer().Connect<PlayerLossEventArg>("PlayerLossEvent", this.OnPlayerLoss);
    }

    // Update is called once per frame
    void Update()
    {
        bool loss = true;

        // Loss needs every segment from 0 up to NumSegments to be down; a single segment above
        // zero keeps the game going.
        for(int ii = 0; ii < (int)BuildingSegment.Segment.NumSegments; ++ii)
        {
            if(BuildingSegment.GetSegmentHeath((BuildingSegment.Segment)ii) > 0.0f)
            {
                loss = false;
            }
        }

        if(loss)
        {
            // Called directly with null, so the handler must not rely on its argument.
            OnPlayerLoss(null);
        }
    }

    void OnPlayerLoss(PlayerLossEventArg eventArg)
    {
        GameObject fader = GameObject.Find("ScreenFader");
        // Without a fader the scene never changes and only a message is printed.
        if (fader)
        {
            fader.GetComponent<SceneFadeInOut>().SwitchScene(GameOverLevel);
        }
        else
        {
            print("Cant find screen fader.");
        }
    }

    void OnPlayerVictory(PlayerVictoryEvent eventArg)
    {
        GameObject fader = GameObject.Find("ScreenFader");
        if (fader)
        {
            fader.GetComponent<SceneFadeInOut>().SwitchScene(GameWonLevel);
        }
        else
        {
            print("Cant find screen fader.");
        }
    }
}
