/*
 * Moves the camera's local position: Follow adds offsets, Reset returns to the position held on
 * Awake, and Mark stores a position that ResetToMark later restores.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    public static MapCamera Ins = null;
    Vector3 initPos = Vector3.zero, markPos;

    private void Awake()
    {
        Ins = this;
        initPos = transform.localPosition;
    }

    public void Follow(Vector3 v)
    {
        transform.localPosition += v;
    }

    public void Reset()
    {
        transform.localPosition = initPos;
    }

    public void Mark()
    {
        markPos = transform.localPosition;
    }

    public void ResetToMark()
    {
        transform.localPosition = markPos;
    }
}
