/*
 * Steps a role's visuals forward one frame per PlayAction call. Each call shows the next sprite
 * from imgList, makes the next Transform in trsList the only active one and, when isMosaic is set,
 * starts a one-time shader sweep. The two indices hold the next entry to show and wrap to 0 in
 * loop mode. MyReset restarts from the first entries, and Mark with ResetToMark lets a caller
 * snapshot the frames now on screen and show them again later.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniFramework;

[RequireComponent(typeof(Role))]
public class EventAction : MonoBehaviour
{
    public List<Sprite> imgList; // 图片动画
    public bool isImgLoop;     // 是否循环
    private int imgIndex = 0;

    public List<Transform> trsList;// 位置动画
    private Transform currTrs = null;
    public bool isTrsLoop;
    private int trsIndex = 0;

    public bool isMosaic; // 揉捏
    private float mosaicVal = 0;

    private SpriteRenderer sprite;

    private int imgMarkIndex;
    private int trsMarkIndex;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        ImgHandle();
        TrsHandle();
    }

    public void MyReset()
    {
        imgIndex = 0;
        ImgHandle();
        trsIndex = 0;
        TrsHandle();
        mosaicVal = 0;
        sprite.material.SetFloat("_slider", 0);
    }

    public void Mark()
    {
        // Stores the index of the entry now on screen, one behind the next index. For a looping
        // list of 4 whose index has wrapped to 0, the mark is 3, so ResetToMark shows imgList[3]
        // again and then wraps.
        imgMarkIndex = (imgIndex == 0 && isImgLoop ? imgList.Count : imgIndex) - 1;
        trsMarkIndex = (trsIndex == 0 && isTrsLoop ? trsList.Count : trsIndex) - 1;
    }

    public void ResetToMark()
    {
        imgIndex = imgMarkIndex;
        trsIndex = trsMarkIndex;
        mosaicVal = 0;
        ImgHandle();
        TrsHandle();
        sprite.material.SetFloat("_slider", 0);
    }

    public void PlayAction()
    {
        ImgHandle();
        TrsHandle();
        MosaicHandle();
    }

    private void ImgHandle()
    {
        if (imgList != null && imgList.Count > 0)
        {
            // Without looping, once the index passes the last entry the final sprite stays and
            // further calls change nothing.
            if (isImgLoop || (!isImgLoop && imgIndex <= imgList.Count - 1))
            {
                sprite.sprite = imgList[imgIndex++];
                if (imgIndex > imgList.Count - 1 && isImgLoop) { imgIndex = 0; }
            }
        }
    }

    private void TrsHandle()
    {
        if (trsList != null && trsList.Count > 0)
        {
            if (isTrsLoop || (!isTrsLoop && trsIndex <= trsList.Count - 1))
            {
                if (null != currTrs)
                {
                    currTrs.gameObject.SetActive(false);
                }
                currTrs = trsList[trsIndex++];
                currTrs.gameObject.SetActive(true);
                if (trsIndex > trsList.Count - 1 && isTrsLoop) { trsIndex = 0; }
            }
        }
    }

    private void MosaicHandle()
    {
        // mosaicVal works as a started flag, so only the first call after a reset starts the
        // sweep.
        if (isMosaic && mosaicVal == 0)
        {
            mosaicVal = 1;
            StartCoroutine(DelayMosaic());
        }
    }

    private System.Collections.IEnumerator DelayMosaic()
    {
        // Runs over 50 frames, setting _slider from 0.02 (i = 49) up to exactly 1 (i = 0).
        for (int i = 49; i >= 0; i--)
        {
            yield return null;
            sprite.material.SetFloat("_slider", 1f - i * 1.0f / 50f);
        }
    }
}
