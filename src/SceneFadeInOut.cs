using UnityEngine;

/// <summary>
/// Fades the sprite on a GameObject named "FaderScreen" to clear when the scene starts. SwitchScene
/// fades it to black and then loads the named scene.
/// </summary>
public class SceneFadeInOut : MonoBehaviour
{
    public float fadeSpeed = 1.5f;// Speed that the screen fades to and from black.
    private bool sceneStarting = true;// Whether or not the scene is still fading into or out black.
    private bool sceneEnding = false;// Whether or not the scene is still fading into or out black.

    private string m_SceneDestination;


    private GameObject m_faderscreen;

    private UISprite m_sprite;
    void Start()
    {
    }

    void Update()
    {
        //find it if it hasn't been found already
        if (m_faderscreen)
        {
            //get the sprite stored in the object
            m_sprite = m_faderscreen.GetComponent<UISprite>();
            if (!m_sprite)
                print("Couldnt find sprite UI component.");

            //start or end the scene
            if (sceneStarting)
                StartScene();

            if (sceneEnding)
                EndScene();
        }
        else
        {
            //find a faderscreen in hierarchy
            m_faderscreen = GameObject.Find("FaderScreen");
        }


    }
    /// <summary>
    /// Each frame covers fadeSpeed/60 of the remaining gap, not scaled by frame time. At 1.5 that
    /// is 0.025, so alpha loses 2.5% of what is left per frame.
    /// </summary>
    void FadeToClear()
    {
        //lerp the color from current to clear, duh..
        m_sprite.color = Color.Lerp(m_sprite.color, Color.clear, fadeSpeed * 1.0f / 60.0f);
    }


    void FadeToBlack()
    {
        //lerp color from current tot black,duh..
        m_sprite.color = Color.Lerp(m_sprite.color, Color.black, fadeSpeed * 1.0f / 60.0f);
    }
    void StartScene()
    {
        //fade sprite to clear
        FadeToClear();

        //if alpha below 0.01 then it should be clear and invisible..
        if (m_sprite.color.a <= 0.01f)
        {
            // Lerp only approaches clear, so the 0.01 cutoff snaps it and hides the sprite to end
            // the fade.
            m_sprite.color = Color.clear;
            m_sprite.enabled = false;
            sceneStarting = false;
        }
    }

    void EndScene()
    {
        // The opening fade disabled the sprite, so it has to be shown again before it can fade to
        // black.
        m_sprite.enabled = true;

        //fade to black
        FadeToBlack();

        //if alpha greater then 0.99, reset
        if (m_sprite.color.a >= 0.99f)
        {
            print("loading next level!");
            sceneEnding = false;
            sceneStarting = true;

            // PauseManager must be on this same GameObject to be found.
            PauseManager pauseManager = GetComponent<PauseManager>();
            if (pauseManager)
            {
                if (pauseManager.GetIsPaused())
                    pauseManager.TogglePause();
            }

            //load to next level
            Application.LoadLevel(m_SceneDestination);
        }
    }

    /// <summary>
    /// The load happens in EndScene once alpha reaches 0.99, so SceneName is only used then.
    /// </summary>
    public void SwitchScene(string SceneName)
    {
        m_SceneDestination = SceneName;
        sceneEnding = true;
        sceneStarting = false;
    }
}
