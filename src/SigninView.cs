/*
 * Runs a seven-day sign-in popup. Init takes today's index from args[0] and fills seven SignItems
 * with gold from awards and claimed, current or future states. Today's reward is claimed either
 * plainly or through a rewarded video for double, and both paths go through AwardRefresh.
 * AwardRefresh then offers a further video to claim the next day early, or Thanks to close. Each
 * step reports a DailyReward event.
 */
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using static Widget;

public class SigninView : BaseView
{
    /// <summary>
    /// Gold for days 1 to 7, indexed by awardIndex, which is 0-based.
    /// </summary>
    int[] awards = new int[] { 50, 100, 150, 200, 250, 300, 350 };

    Transform doubleAward;
    Transform award;
    Transform nextAward;
    Transform thanks;
    Text doubleText;

    public override void Init(params object[] args)
    {
        API.HideNewCrossHop();
        base.Init(args);
        // args[0] must be an int from 0 to 6, because it indexes both awards and items.
        awardIndex = (int)args[0];

        doubleAward = transform.Find("btns/DoubleAward");

        doubleText = transform.Find("btns/DoubleAward/Gold").GetComponent<Text>();

        award = transform.Find("btns/Award");
        nextAward = transform.Find("btns/NextAward");
        thanks = transform.Find("btns/Thanks");

        EventHandle.RegistEvent<EventHandle.Click>(doubleAward, OnDoubleAward);
        EventHandle.RegistEvent<EventHandle.Click>(award, OnAward);
        EventHandle.RegistEvent<EventHandle.Click>(nextAward, OnNextAward);
        EventHandle.RegistEvent<EventHandle.Click>(thanks, OnThanks);

        var conTf = transform.Find("con");
        // Assumes con has at most seven children, the length of items and awards.
        for (var i = 0; i < conTf.childCount; i++)
        {
            items[i] = SignItem.Create(conTf.GetChild(i));
            items[i].gold = awards[i];
            items[i].day = i + 1;
            // HasAward for days already claimed, Award for today, UnAward for days still to come.
            items[i].state = i < awardIndex ? SignItem.State.HasAward : (i == awardIndex ? SignItem.State.Award : SignItem.State.UnAward);
        }

        // Shows twice today's gold. A claim on day 3 displays 300.
        doubleText.text = (awards[awardIndex] * 2).ToString();

        //先禁用 等激励视频结束后重新启用
        nextAward.gameObject.SetActive(false);
        thanks.gameObject.SetActive(false);

        UserData.Single.SendDailyReward(UserData.DailyReward.SHOW_VIEW);
    }

    SignItem[] items = new SignItem[7];
    int awardIndex;

    /// <summary>
    /// Marks today claimed, hides both claim buttons, records the sign-in and moves to the next
    /// day. If one exists, that day is highlighted and the next-day offer is shown. After day 7,
    /// the index reaches 7 and the popup closes 2 s later.
    /// </summary>
    private void AwardRefresh()
    {
        items[awardIndex].state = SignItem.State.HasAward;
        doubleAward.gameObject.SetActive(false);

        award.gameObject.SetActive(false);
        UserData.Single.AwardSignin();

        awardIndex++;

        if (awardIndex <= 6)
        {
            items[awardIndex].state = SignItem.State.Award;
            nextAward.gameObject.SetActive(true);
            thanks.gameObject.SetActive(true);
        }
        else
        {
            this.DelayToDo(2f, () =>
            {
                Close();
            });
        }
    }

    //双倍领取
    float doubleTime;
    float awardTime;
    bool isClickDouble;
    bool isClickAward;
    /// <summary>
    /// Same 1.1 s tap locks as in the result screen, one for each ad button. Each lock is released
    /// once its timer drops below zero.
    /// </summary>
    void Update()
    {
        if (doubleTime > 0)
        {
            doubleTime -= Time.deltaTime;
            if (doubleTime < 0)
            {
                isClickDouble = false;
            }
        }

        if (awardTime > 0)
        {
            awardTime -= Time.deltaTime;
            if (awardTime < 0)
            {
                isClickAward = false;
            }
        }
    }
    /// <summary>
    /// A failed ad changes nothing here. Only the timer releases the lock.
    /// </summary>
    void OnDoubleAward(GameObject go)
    {
        if (isClickDouble)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }

        isClickDouble = true;
        doubleTime = 1.1f;

        UserData.Single.SendDailyReward(UserData.DailyReward.CLICK_DOUBLE_AWARD);
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;

        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.SIGN_DOUBLE, (isSuccess) =>
        {
            if (isSuccess)
            {
                GoldView.AddGold(awards[awardIndex] * 2, go.transform.Find("Gold").GetComponent<RectTransform>());
                UserData.Single.SendDailyReward(UserData.DailyReward.GET_DOUBLE_AWARD);
                AwardRefresh();
            }
        }, null, null, true);
    }
    /// <summary>
    /// Has no lock, because AwardRefresh hides the button on the first claim.
    /// </summary>
    void OnAward(GameObject go)
    {
        UserData.Single.SendDailyReward(UserData.DailyReward.AWARD);
        GoldView.AddGold(awards[awardIndex], items[awardIndex].icon.GetComponent<RectTransform>());
        AwardRefresh();
    }
    /// <summary>
    /// awardIndex has already been advanced by AwardRefresh, so this grants the next day's gold.
    /// Claiming day 3 moves the index to 3, so the ad pays 200, marks day 4 and highlights day 5.
    /// </summary>
    void OnNextAward(GameObject go)
    {
        if (isClickAward)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        isClickAward = true;
        awardTime = 1.1f;

        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        UserData.Single.SendDailyReward(UserData.DailyReward.CLICK_NEXT_AWARD);

        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.SIGN_NEXT_AWARD, (isSuccess) =>
        {
            if (isSuccess)
            {
                GoldView.AddGold(awards[awardIndex], items[awardIndex].icon.GetComponent<RectTransform>());

                items[awardIndex].state = SignItem.State.HasAward;

                // On the last day the index stays at 6, so no eighth item is accessed.
                if (awardIndex < 6)
                {
                    //放大下一天的ssignItem
                    awardIndex++;
                    items[awardIndex].state = SignItem.State.Award;

                }

                nextAward.gameObject.SetActive(false);
                thanks.gameObject.SetActive(false);
                this.DelayToDo(2f, () => { Close(); });
                UserData.Single.AwardSignin();
                UserData.Single.SendDailyReward(UserData.DailyReward.GET_NEXT_AWARD);
            }
        }, null, null, true);
    }
    void OnThanks(GameObject go)
    {
        UserData.Single.SendDailyReward(UserData.DailyReward.NO_THANKS);
        Close();
    }
}
