/*
 * Runs the revive prompt shown after a failed choice. A 5-second countdown shows as a radial fill
 * and whole seconds. The player can pay gold, watch a rewarded ad, or decline; declining and
 * timing out both go through OnThanks, which returns to the dress scene. A revive closes
 * GameOverView and fades through MaskView, resetting ActionMap to its mark and closing this view
 * inside the mask callback. isPlaying pauses the countdown while a revive is under way, and
 * isClickGold and doubleClickTime stop repeated clicks.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MiniFramework;

public class RelifeView : BaseView
{
    private Image timeImg;
    private Text timeValue;
    private Transform goldImg;
    private Transform videoImg;
    private Transform thanksImg;
    /// <summary>
    /// Countdown in seconds; the fill amount in Update divides by the same 5.
    /// </summary>
    private float reliveTime = 5;
    private bool isPlaying;
    private bool isClickGold;
    private float doubleClickTime;

    public override void Init(params object[] args)
    {
        base.Init(args);
        timeImg = transform.Find("Time").GetComponent<Image>();
        timeValue = transform.Find("Time/Text").GetComponent<Text>();
        goldImg = transform.Find("Gold");
        videoImg = transform.Find("Video");
        thanksImg = transform.Find("Thanks");

        EventHandle.RegistEvent<EventHandle.Click>(goldImg, OnGoldRelife);
        EventHandle.RegistEvent<EventHandle.Click>(videoImg, OnVideoRelife);
        EventHandle.RegistEvent<EventHandle.Click>(thanksImg, OnThanks);

        // The gold button shows only when RVrevive_only is 0 and the player has at least
        // Relive_cost gold.
        goldImg.gameObject.SetActive(Define.RVrevive_only == 0);
        thanksImg.gameObject.SetActive(false);
        if (UserData.Single.gold < Define.Relive_cost)
        {
            goldImg.gameObject.SetActive(false);
        }

        isPlaying = true;
        isClickGold = false;
    }

    private void Update()
    {
        if (isPlaying && reliveTime > 0)
        {
            reliveTime -= Time.deltaTime;
            // The decline button appears once 2 s or less are left.
            if (!thanksImg.gameObject.activeSelf && reliveTime <= 2)
            {
                thanksImg.gameObject.SetActive(true);
            }
            timeImg.fillAmount = reliveTime / 5;
            // Ceil rounds up, so 3.2 s left shows "4".
            timeValue.text = Mathf.Ceil(reliveTime).ToString();
            // OnThanks runs once; after that reliveTime is not above 0, so the countdown branch
            // stops running.
            if (reliveTime <= 0)
            {
                OnThanks(null);
            }
        }

        if (doubleClickTime > 0)
        {
            doubleClickTime -= Time.deltaTime;
        }
    }

    void OnGoldRelife(GameObject go)
    {
        // Blocks a second payment. OnVideoRelife also sets this flag, so gold can't be spent while
        // an ad is on.
        if (isClickGold)
        {
            return;
        }
        isClickGold = true;
        isPlaying = false;

        var data = UserData.Single;
        // Gold is taken and the display refreshed before the fade. The level is reset later, in
        // the mask callback, while the screen is covered.
        data.gold -= Define.Relive_cost;
        DeltaDNAEventHelper.TrackGameEconomyEvent(data.maxUnlockLevel, data.gold.ToString(), "Coin",
            Define.Relive_cost, false, UserData.CoinChange.CoinRelive.ToString());
        MsgHandle.Instance.Dispatcher(Define.Msg.REFRESH_GOLD);
        UIManager.CloseWindow<GameOverView>();
        MaskView.ShowMask(delegate()
        {
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.FAILED_GOLD_RELIVE);
            data.SendGameStartMt(UserData.Single.ChooseId - 1);
            ActionMap.Ins.ResetToMark();
            if (data.isCheckIns && Define.CoinsRevive_noInterstitial == 0)
            {
                AdsManager.ShowInterstitialAds(AdsManager.EInserType.CoinsRevive_accept);
            }
            Close();
        });
    }

    void OnVideoRelife(GameObject go)
    {
        // doubleClickTime is a 1.1 s debounce counted down in Update. Every failure or cancel path
        // below resets it to 0 and restarts the countdown.
        if (doubleClickTime > 0)
        {
            return;
        }
        isClickGold = true;
        doubleClickTime = 1.1f;
        isPlaying = false;
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Revive,
            delegate(bool isSuccess)
            {
                if (isSuccess)
                {
                    UIManager.CloseWindow<GameOverView>();
                    MaskView.ShowMask(delegate() {
                        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.FAILED_VEDIO_RELIVE);
                        UserData.Single.SendGameStartMt(UserData.Single.ChooseId - 1);
                        DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.Revive.ToString(),
                        UserData.RewardType.Revive.ToString(), 1);
                        ActionMap.Ins.ResetToMark();
                        Close();
                    });
                    
                }
                else
                {
                    isClickGold = false;
                    isPlaying = true;
                    doubleClickTime = 0;
                }
            }, delegate()
            {
                // Both extra callbacks restore the same state as an unsuccessful result, so the
                // prompt runs again.
                isPlaying = true;
                isClickGold = false;
                doubleClickTime = 0;
            }, delegate()
            {
                isPlaying = true;
                isClickGold = false;
                doubleClickTime = 0;
            }, true);
    }

    void OnThanks(GameObject go)
    {
        // Closes all windows, resets the branch when on a branch map, loads the dress scene, then
        // shows an interstitial when isCheckIns is set.
        UIManager.CloseAllWindows();
        if (UserData.isBranchMap)
        {
            UserData.Single.ResetBranch(UserData.currBranchTemplete);
        }
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        if (UserData.Single.isCheckIns)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.CoinsRevive_reject);
        }
    }
}
