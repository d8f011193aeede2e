/*
 * Keeps one gold counter on the UI root and animates coin gains into it. Show creates the counter
 * from a prefab the first time. Awake stores the instance, shows the current gold and subscribes
 * to the gold refresh and show/hide messages, which OnDestroy removes again. AddGold does nothing
 * until that instance exists; otherwise it flies three coin copies from a source rect to the icon,
 * counts the text up over 1.5 seconds, and only then adds the gold to UserData and reports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GoldView : MonoBehaviour
{
    private static GoldView ins;
    private RectTransform goldItem;
    private RectTransform goldTrs;//金币图标
    private Transform con;
    private Text tex;

    public static void Show()
    {
        if (ins == null)
        {
            // The new instance sets ins in its Awake, so a later Show call takes the else branch.
            Instantiate(Resources.Load<GameObject>("UI/Prefab/GoldView"), UIManager.UiRoot);
        }
        else
        {
            ins.ShowOrShide(true);
        }
    }

    public static void AddGold(int gold, RectTransform sources = null, UserData.CoinChange type = UserData.CoinChange.None)
    {
        if (ins != null)
        {
            ins.ShowEffect(sources, gold, type);
        }
    }

    public void Awake()
    {
        ins = this;
        goldTrs = transform.Find("con/Image").GetComponent<RectTransform>();
        goldItem = transform.Find("GoldItem").GetComponent<RectTransform>();
        con = transform.Find("con");
        tex = transform.Find("con/Text").GetComponent<Text>();
        Refresh();
        MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, Refresh);
        MsgHandle.Instance.Add<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, ShowOrShide);
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var lpos = con.localPosition;
            con.localPosition = new Vector3(lpos.x, lpos.y - 85, lpos.z);
        }
    }

    protected void OnDestroy()
    {
        MsgHandle.Instance.Remove(Define.Msg.REFRESH_GOLD, Refresh);
        MsgHandle.Instance.Remove<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, ShowOrShide);
    }

    void Refresh()
    {
        tex.text = UserData.Single.gold.ToString();
    }

    void ShowOrShide(bool visible)
    {
        con.gameObject.SetActive(visible);
    }

    void ShowEffect(RectTransform sources, int gold, UserData.CoinChange type)
    {
        // Without a source rect the coins start from the coin template's own place and size.
        if (sources == null) sources = goldItem;
        StartCoroutine(GoldFly(sources.sizeDelta, sources.position, gold, type));
    }

    /// <summary>
    /// 金币飞行
    /// </summary>
    /// <returns></returns>
    private IEnumerator GoldFly(Vector2 size, Vector3 pos, int goldNum, UserData.CoinChange type)
    {
        for (int i = 0; i < 3; i++)
        {
            RectTransform gold = Instantiate(goldItem, transform);
            gold.gameObject.SetActive(true);
            // Each coin starts at the source's size: a 200 by 100 source and a 100 by 100 coin
            // give scale (2, 1), which then tweens to one while the coin moves to the icon.
            gold.transform.localScale = new Vector3(size.x / gold.sizeDelta.x, size.y / gold.sizeDelta.y);
            gold.transform.position = pos;
            gold.transform.DOMove(goldTrs.transform.position, 0.5f);
            gold.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                Destroy(gold.gameObject);
                // Each arriving coin pulses the icon to 1.1 and back over 0.1 seconds.
                goldTrs.transform.DOScale(1.1f, 0.05f).OnComplete(() =>
                {
                    goldTrs.transform.DOScale(1, 0.05f);
                });
            });
            yield return new WaitForSeconds(0.1f);
        }
        // The base value is read after the three coins are launched.
        int currGold = UserData.Single.gold;
        float time = 0;
        while (time <= 1.5f)
        {
            time += Time.deltaTime;
            yield return null;
            // The text grows in step with time: 300 coins at 0.75 seconds shows the base plus 150.
            tex.text = (currGold + (int)(goldNum * time / 1.5f)).ToString();
        }
        // The last frame can pass 1.5 seconds, e.g. 1.52 with 300 coins shows the base plus 304,
        // so the exact final value is set here.
        tex.text = (currGold + goldNum).ToString();
        var u = UserData.Single;
        // The stored gold rises only now, after the count-up has ended.
        UserData.Single.gold += goldNum;
        //资源获取埋点
        DeltaDNAEventHelper.TrackGameEconomyEvent(u.maxUnlockLevel, u.gold.ToString(), "Coin", goldNum, true, type.ToString());
    }
}
