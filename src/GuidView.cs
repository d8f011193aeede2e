/*
 * A guide overlay that stays alive when closed and shows or hides its image on each GUIDE_SHOW
 * message, such as the one DressUpView sends as it closes.
 */
using MiniFramework;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导层显示
/// </summary>
public class GuidView : BaseView
{
    private Transform img;

    protected override void Start()
    {
        closeIsDestroy = false;
        img = transform.Find("Image");
        MsgHandle.Instance.Add<bool>(Define.Msg.GUIDE_SHOW, Show);
    }

    protected override void OnDestroy()
    {
        MsgHandle.Instance.Remove<bool>(Define.Msg.GUIDE_SHOW, Show);
        base.OnDestroy();
    }

    public void Show(bool isActive)
    {
        img.gameObject.SetActive(isActive);
    }
}
