using UnityEngine;
using System.Collections;

/// <summary>
/// A counter label that counts one step at a time towards the value it is given.
/// </summary>
public class AnimatedLabel : MonoBehaviour
{
    private int m_value;
    private int m_target;
    private float m_delay;
    private bool m_playing;

    /// <summary>
    /// A call while the label is still counting only moves the target, so the count goes on from the
    /// value shown.
    /// </summary>
    public void PlayWithCustomDelay(int value, float delay)
    {
        m_target = value;
        m_delay = delay;
        if (!m_playing)
            StartCoroutine(Count());
    }

    private IEnumerator Count()
    {
        m_playing = true;
        UILabel label = GetComponent<UILabel>();
        label.text = m_value.ToString();
        while (m_value != m_target)
        {
            yield return new WaitForSeconds(m_delay);
            m_value += m_value < m_target ? 1 : -1;
            label.text = m_value.ToString();
        }
        m_playing = false;
    }
}
