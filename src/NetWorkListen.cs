/*
 * Keeps a persistent object that, once opened, waits one second of unscaled time and then calls
 * WebApi.GetConfig once. Open re-arms an existing listener instead of creating another; Close
 * destroys it.
 */
using UnityEngine;

public class NetWorkListen : MonoBehaviour
{
    private static NetWorkListen Inst = null;

    private bool StartCheak;

    private const float CheakGap = 1;

    private float time;

    public static void Open()
    {
        if (Inst != null)
        {
            Inst.StartCheak = true;
            return;
        }
        GameObject go = new GameObject("NetWorkListen");
        go.AddComponent<NetWorkListen>();
    }

    void Awake()
    {
        Inst = this;
        StartCheak = true;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (StartCheak == false) return;
        time += Time.unscaledDeltaTime;
        if (time >= CheakGap)
        {
            // Leftover time is kept, and checking stops after firing, so each Open or Awake leads
            // to at most one GetConfig call.
            time -= CheakGap;
            StartCheak = false;
            WebApi.GetConfig();
        }
    }

    public static void Close()
    {
        if (Inst == null) return;
        Destroy(Inst.gameObject);
        Inst = null;
    }
}
