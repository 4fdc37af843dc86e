using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Types a label's text in over time. Runs onFinished once the whole text shows.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TextTypeWriter : MonoBehaviour
{
    public float charsPerSecond = 30f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private UILabel m_Label;
    private string m_FullText = string.Empty;
    private float m_Shown = 0f;
    private bool m_Typing = false;

    private void Awake()
    {
        m_Label = GetComponent<UILabel>();
    }

    private void Update()
    {
        if (!m_Typing)
        {
            return;
        }

        m_Shown += charsPerSecond * Time.deltaTime;

        if (m_Shown >= m_FullText.Length)
        {
            Finish();
        }
        else
        {
            m_Label.text = m_FullText.Substring(0, (int)m_Shown);
        }
    }

    /// <summary>
    /// Takes the label's current text and types it in again from the start.
    /// </summary>
    public void ResetToBeginning()
    {
        if (m_Label == null)
        {
            m_Label = GetComponent<UILabel>();
        }

        m_FullText = m_Label.text ?? string.Empty;
        m_Shown = 0f;

        //nothing to type
        if (m_FullText.Length == 0)
        {
            m_Typing = false;
            return;
        }

        m_Typing = true;
        m_Label.text = string.Empty;
    }

    /// <summary>
    /// Shows the whole text at once.
    /// </summary>
    public void Finish()
    {
        if (!m_Typing)
        {
            return;
        }

        m_Typing = false;
        m_Shown = m_FullText.Length;
        m_Label.text = m_FullText;

        EventDelegate.Execute(onFinished);
    }
}
