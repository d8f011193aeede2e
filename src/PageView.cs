using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ad pages on a scroll view: every pageTime seconds the content under Viewport/Content moves so
/// that the next shown page sits at the viewport's pivot, back to the first after the last.
/// </summary>
public class PageView : MonoBehaviour
{
    public float pageTime = 3;

    private Transform content;
    private int page;
    private float time;

    private void Awake()
    {
        content = transform.Find("Viewport/Content");
    }

    private void Update()
    {
        time += Time.deltaTime;
        if (time < pageTime)
        {
            return;
        }
        time = 0;

        var pages = new List<Transform>();
        foreach (Transform t in content)
        {
            if (t.gameObject.activeSelf) pages.Add(t);
        }
        if (pages.Count == 0)
        {
            return;
        }

        page = (page + 1) % pages.Count;
        var pos = pages[page].localPosition;
        content.localPosition = new Vector3(-pos.x, -pos.y, content.localPosition.z);
    }
}
