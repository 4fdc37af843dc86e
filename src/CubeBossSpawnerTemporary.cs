/*
 * Runs a boss spawn countdown and drives an FMOD music event from it. The music starts at state 0,
 * moves to 0.4 in the last 10 seconds of the countdown and to 1 when a boss appears. It is
 * positioned at MusicPlayer every frame, then stopped with fadeout and released when the component
 * is disabled. One boss is tracked at a time, and the countdown runs only while no tracked boss
 * exists.
 */
using UnityEngine;

public class CubeBossSpawnerTemporary : MonoBehaviour
{

	public float spawnDelay = 20f;//20
	public Transform boss;
	private Transform bossCheck;
	private float spawnTimer;
	public GameObject MusicPlayer;

    FMOD.Studio.ParameterInstance m_MusicState;
    FMOD.Studio.EventInstance m_Music;

	void Start ()
	{
		spawnTimer = spawnDelay;

        m_Music = FMOD_StudioSystem.instance.GetEvent("event:/InGameIdea_02");
        m_Music.start();
        m_Music.setVolume(0.2f);
        m_Music.getParameter("StateChange", out m_MusicState);
        m_MusicState.setValue(0f);
	}


  void OnDisable()
  {
    m_Music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    m_Music.release();
  }
	void Update ()
	{
        FMOD.Studio.ATTRIBUTES_3D musicAttributes = new FMOD.Studio.ATTRIBUTES_3D();
        musicAttributes.position = FMOD.Studio.UnityUtil.toFMODVector(MusicPlayer.transform.position);
        musicAttributes.up = FMOD.Studio.UnityUtil.toFMODVector(MusicPlayer.transform.up);
        m_Music.set3DAttributes(musicAttributes);

		//if boss is gone
		if(bossCheck == null)
		{
			//give the player the option to manually spawn the boss
			if(Input.GetButtonDown("Spawn"))
				SpawnBoss();

			// With the default delay of 20, the first 10 seconds stay at state 0. After that, 0.4
			// is set every frame until the timer drops below 0, the boss spawns and the timer
			// resets to 20.
			if(bossCheck == null && spawnTimer > 0f)
			{
				spawnTimer = spawnTimer - Time.deltaTime;
				//spawn the boss if the timer runs out
				if(spawnTimer < 0f)
				{
					SpawnBoss();
					spawnTimer = spawnDelay;
				}
                else if(spawnTimer < 10)
                {
                    m_MusicState.setValue(.4f);
                }
			}
		}
	}

	//spawn boss at spawner
	void SpawnBoss()
	{
		bossCheck = Instantiate (boss, transform.position, transform.rotation)as Transform;
        // A manual spawn also sets state 1 but leaves the timer where it was.
        m_MusicState.setValue(1f);
    }
}
