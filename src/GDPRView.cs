/*
 * Shows a notice panel that is dismissed either by a tap or on its own. Start lowers the panel 120
 * units on notched screens, registers the tap and starts a timer that plays "bg_up" after 5.3
 * seconds and closes one second later. A tap clears TopGdprTips.isshow, passes 3 and two API
 * callbacks to Gdpr.ChangeToThis, and closes. Destruction clears UserData.isSHowGdprTip.
 */
using System.Collections;
using System.Collections.Generic;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// GDPRView
/// </summary>
public class GDPRView : BaseView
{
    private Transform con;
    private Animator ani;
    protected override void Start()
    {
        con = transform.Find("con");
        ani = transform.Find("con/bg").GetComponent<Animator>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("con/bg"), OnClick);
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var lpos = con.localPosition;
            con.localPosition = new Vector3(lpos.x, lpos.y - 120, lpos.z);
        }

        StartCoroutine(DelayDestroy()); 
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UserData.isSHowGdprTip = false;
    }

    void OnClick(GameObject go)
    {
        TopGdprTips.isshow = false;
        Gdpr.ChangeToThis(3, API.StartGame,API.GDPR_MT);
        Close();
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(5.3f);
        ani.Play("bg_up");
        yield return new WaitForSeconds(1f);
        Close();
    }
}
