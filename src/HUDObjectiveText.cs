using UnityEngine;

/// <summary>
/// Mission directives. Draws text on screen in typewriter fashion.
/// When done displaying a clear is sent
/// </summary>
[RequireComponent(typeof(UILabel))]
[RequireComponent(typeof(TextTypeWriter))]
public class HUDObjectiveText : MonoBehaviour 
{
	/// <summary>
	/// True only after typing has finished and more than TextLingerDuration seconds have passed.
	/// </summary>
	public bool LingerIsDone
	{
		get {
			// Resets whenever new text is set.
			return m_FinishedDisplayingText && m_currentWaitTime > TextLingerDuration;
		}
	}

	public string CurrentText {
		get;
		set;
	} 

	/// <summary>
	/// The duration this hug objective linger.
	/// </summary>
	public float TextLingerDuration = 5.0f;

	/// <summary>
	/// The sound the hud display makes.
	/// </summary>
	public string SoundDisplay;
	/// <summary>
	/// The sound the hud completion makes.
	/// </summary>
	public string SoundComplete;

	/// <summary>
	/// The m_text type writter component of the hudObject
	/// </summary>
	private TextTypeWriter m_textTypeWriter;
	// A local string representation of the current mission text
	private string m_MissionText = string.Empty;

	/// <summary>
	/// The m_ U label.
	/// </summary>
	private UILabel m_UILabel;

	/// <summary>
	/// The m_current wait time.
	/// </summary>
	private float m_currentWaitTime;
	/// <summary>
	/// The m_finished displaying text.
	/// </summary>
	private bool m_FinishedDisplayingText;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		m_textTypeWriter = gameObject.GetComponent<TextTypeWriter>();
		m_UILabel = gameObject.GetComponent<UILabel>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Add an event delegate to keep track of when the sentence has been displayed and is done
		// creepy that the string is given as an argument
		m_textTypeWriter.onFinished.Add(new EventDelegate(this ,"OnTextFullyDisplayed"));
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		if(m_FinishedDisplayingText)
		{
			m_currentWaitTime += Time.deltaTime;
		}
		else
		{
		
		}
	}

	/// <summary>
	/// Sets the objective text to draw.
	/// </summary>
	/// <param name="Text">Text.</param>
	public void SetObjectiveText(string Text)
	{
		// Kept so OnEnable can restore the text after the object is re-enabled.
		CurrentText = Text;
		m_UILabel.text = CurrentText;

		if(m_textTypeWriter)
		{
			// Restarts typing so new text is typed in from the start.
			m_textTypeWriter.ResetToBeginning();
		}

		m_MissionText = Text;

		// The sound names are fixed strings; the SoundDisplay and SoundComplete fields are not
		// read.
		Sounds.PlaySound ("HUDShowText", new Vector3 ());

		m_currentWaitTime = 0.0f;
		m_FinishedDisplayingText = false;
	}

	/// <summary>
	/// Called when this objective's text has been shown.
	/// </summary>
	public void OnTextFullyDisplayed()
	{
		// The delegate registered in Start looks this method up by name, so renaming it breaks the
		// callback.
		Sounds.PlaySound ("HUDTextShown", new Vector3 ());

		// Starts the linger timer checked by LingerIsDone.
		m_FinishedDisplayingText = true;
		m_currentWaitTime = 0.0f;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public void OnEnable()
	{
		// Typing restarts on every enable, but the linger state is left as it was.
		m_UILabel.text = CurrentText;
		if(m_textTypeWriter)
		{
			m_textTypeWriter.ResetToBeginning();
		}
	}
}
