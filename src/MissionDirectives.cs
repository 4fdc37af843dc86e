using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mission directives. Draws text on screen in typewriter fashion.
/// When done displaying a clear is sent
/// </summary>
[RequireComponent(typeof(UILabel))]
public class MissionDirectives : MonoBehaviour 
{
	/// <summary>
	/// The sound the hud display makes.
	/// </summary>
	public AudioClip SoundDisplay;
	/// <summary>
	/// The sound the hud completion makes.
	/// </summary>
	public AudioClip SoundComplete;
	/// <summary>
	/// The sound the hud makes while waiting
	/// </summary>
	public AudioClip SoundWait;

	/// <summary>
	/// The duration of how long to wait for the sound on
	/// </summary>
	public float WaitSoundInterval = 1.0f;

	/// <summary>
	/// The directive wait duration is how long we wait after a message is typed to ask for the next one
	/// </summary>
	public float DirectiveWaitDuration = 2.0f;

	/// <summary>
	/// The directive show duration determines how long the HUD will display the text once typing has ended
	/// </summary>
	public float DirectiveDisplayDuration = 5.0f;

	/// <summary>
	/// This is the text directives we need to show in sequence
	/// </summary>
	public List<string> DirectiveTexts = new List<string>();

	/// <summary>
	/// Optional here, since no RequireComponent covers it; every use is null-checked.
	/// </summary>
	private TextTypeWriter m_textTypeWriter;
	/// <summary>
	/// The m_ audio source.
	/// </summary>
	private AudioSource m_AudioSource;

	/// <summary>
	/// The m_ U label.
	/// </summary>
	private UILabel m_UILabel;

	/// <summary>
	/// The m_current directive.
	/// </summary>
	private int m_currentDirective;
	/// <summary>
	/// The m_current display time.
	/// </summary>
	private float m_currentDisplayTime;
	/// <summary>
	/// The m_current wait time.
	/// </summary>
	private float m_currentWaitTime;
	/// <summary>
	/// The m_current wait sound interval.
	/// </summary>
	private float m_currentWaitSoundInterval;
	/// <summary>
	/// Whether or not we are finished with the current directive.
	/// </summary>
	private bool m_finishedCurrentDirective;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		m_textTypeWriter = gameObject.GetComponent<TextTypeWriter>();
		m_UILabel = gameObject.GetComponent<UILabel>();
		// Adds an AudioSource if the object has none.
		m_AudioSource = UnityTool.MakeComponentReferance<AudioSource>(gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		if(m_currentDirective < DirectiveTexts.Count)
		{
			InitializeDirectiveComponents();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each directive goes through typing and display time first, then wait time, then
		// advances.
		if(m_finishedCurrentDirective)
		{
			StartNextDirective();
		}
		else if(StillWaitingForDisplayDuration())
		{
			m_currentDisplayTime += Time.deltaTime;
			// The complete sound plays once, on the frame the display time runs out.
			if(!StillWaitingForDisplayDuration())
			{
				m_AudioSource.PlayOneShot(SoundComplete);
				if(m_textTypeWriter)
				{
					// The typewriter is forced to finish when display time ends.
					m_textTypeWriter.Finish();
				}
			}
		}
		else
		{
			m_currentWaitTime += Time.deltaTime;
			m_currentWaitSoundInterval += Time.deltaTime;
			
			// By default the wait sound plays about once a second.
			if(m_currentWaitSoundInterval > WaitSoundInterval)
			{
				m_currentWaitSoundInterval = 0.0f;
				m_AudioSource.PlayOneShot(SoundWait);
			}
			
			if(m_currentWaitTime > DirectiveWaitDuration)
			{
				m_finishedCurrentDirective = true;
			}
		}
	}
	
	/// <summary>
	/// Both branches return the same result; the typewriter does not change the check.
	/// </summary>
	private bool StillWaitingForDisplayDuration()
	{
		if(m_textTypeWriter != null)
		{
			return (m_currentDisplayTime < DirectiveDisplayDuration);
		}
		return (m_currentDisplayTime < DirectiveDisplayDuration);
	}
	
	private void StartNextDirective()
	{
		// The last directive is left showing, and from then on this is called every frame with the
		// index still rising.
		m_currentDirective++;
		
		if(m_currentDirective < DirectiveTexts.Count)
		{
			InitializeDirectiveComponents();
		}
	}

	private void InitializeDirectiveComponents()
	{
		m_UILabel.text = DirectiveTexts[m_currentDirective];

		if(m_textTypeWriter)
		{
			m_textTypeWriter.ResetToBeginning();
		}
		m_AudioSource.PlayOneShot(SoundDisplay);
		
		m_currentDisplayTime = 0.0f;
		m_currentWaitTime = 0.0f;
		
		m_finishedCurrentDirective = false;
	}
}
