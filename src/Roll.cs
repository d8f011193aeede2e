using UnityEngine;

/// <summary>
/// Scrolls its children left at speed units per second. A child that passes x -200 jumps forward by
/// 360.
/// </summary>
public class Roll : MonoBehaviour
{
    Transform[] ts;
    public float speed = 3;
    Vector3 deta = new Vector3(1, 0, 0);
    Vector3 space = new Vector3(360, 0, 0);
    // Start is called before the first frame update
    void Start()
    {
        // Children are collected once here, so children added later do not scroll.
        ts = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++)
        {
            ts[i] = transform.GetChild(i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for(int i = 0; i < ts.Length; i++)
        {
            ts[i].localPosition -= deta * Time.deltaTime * speed;
            if (ts[i].localPosition.x < -200)
            {
                ts[i].localPosition += space;
            }
        }
    }
}
