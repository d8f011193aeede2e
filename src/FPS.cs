/*
 * Counts frames over real-time windows of at least 0.01 seconds to compute m_FPS. It draws a label
 * with the static conversion text and the server URL from Constant.
 */
using UnityEngine;

public class FPS : MonoBehaviour 
{
    /// <summary>
    /// Static, so other code can set the text drawn before the server URL.
    /// </summary>
    public static string conversion = string.Empty;
    float m_LastUpdateShowTime = 0f;    //上一次更新帧率的时间;

    float m_UpdateShowDeltaTime = 0.01f;//更新帧率的时间间隔;

    int m_FrameUpdate = 0;//帧数;

    float m_FPS = 0;    //帧率

    GUIStyle style;

    private void Awake()
    {
        style = new GUIStyle();
        style.fontSize = 60;
        style.normal.textColor = Color.white;
    }

    void Start()
    {

        m_LastUpdateShowTime = Time.realtimeSinceStartup;

    }

    void Update()
    {

        m_FrameUpdate++;


        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)

        {
            // Frames divided by elapsed real seconds, e.g. 1 frame in 0.016 s gives 62.5. The
            // counter and window restart after each sample.
            m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);

            m_FrameUpdate = 0;

            m_LastUpdateShowTime = Time.realtimeSinceStartup;

        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 300, 400, 300), conversion + " : "+ Constant.Get().serverUrl, style);
    }

}
