/*
 * Measures frame rate as the frames counted over a window of at least m_refreshTime seconds and
 * publishes it through CurrentFrameRate, which reads 0 until the first window closes.
 */
using UnityEngine;

public class FrameRateController : MonoBehaviour
{
    public float m_refreshTime = 0.5f;

    private static FrameRateController instance;
    private int m_frameCounter;
    private float m_timeCounter;
    private float m_lastFramerate;

    public static FrameRateController Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public float CurrentFrameRate { get { return m_lastFramerate; } }

    void Update()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            // 30 frames over 0.51 seconds gives about 58.8, and the frame that does this
            // calculation is not counted.
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }
}
