/*
 * Shows the level-win screen. The view is kept when closed, so Init runs on every win and resets
 * all click flags. Init grants a fixed 50 gold, shows skin progress or plays a box animation that
 * leads to ChangeSkinView, and moves the player on to the next level. The buttons continue to the
 * dress scene, go home, replay the room, or double the gold through a rewarded ad. The time field
 * and the flags stop the buttons from acting twice or while an ad is running.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MiniFramework;
using DG.Tweening;

public class ResultBView : BaseView
{
    private Text goldTex;
    private Text doubleValueTex;
    private Text doubleCntTex;
    private Image skinProgress;
    private Text skinProgressTex;
    private Transform doubleBtn;
    private bool isClick;
    private bool isClickHome;
    private Transform contiune;
    private float time;
    private bool isClickDouble;
    private bool isDoubled;
    private Transform boxEff;
    private Transform reset;
    private bool isClickReset;
    /// <summary>
    /// The base reward. Doubling adds (Vedio_Double - 1) times this, so doubleValueTex shows 50 ×
    /// Vedio_Double.
    /// </summary>
    private int pass_Level_Gold = 50;

    void Awake()
    {
        closeIsDestroy = false;
        boxEff = transform.Find("libao");
        doubleBtn = transform.Find("btns/Double");
        goldTex = transform.Find("Gold/Text").GetComponent<Text>();
        doubleCntTex = transform.Find("btns/Double/cnt/Text").GetComponent<Text>();
        doubleValueTex = transform.Find("btns/Double/value").GetComponent<Text>();
        contiune = transform.Find("btns/Continue");
        reset = transform.Find("btns/Reset");
        skinProgress = transform.Find("skinProgress/Image").GetComponent<Image>();
        skinProgressTex = transform.Find("skinProgress/Text").GetComponent<Text>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Home"), OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        // Spins endlessly, one turn every 3 s. It is started once here because the view is reused.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0,0,360), 3, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear).SetLoops(-1);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        Common.PlaySoundEffect("SFX:win");
        GoldView.Show();
        doubleBtn.gameObject.SetActive(false);
        contiune.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        
        skinProgress.transform.parent.gameObject.SetActive(true);
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);
        var level = UserData.Single.currLevel;
        // With the old placement (0) an interstitial shows 0.3 s after opening. With 1,
        // interstitials show on Continue and Reset instead.
        if (UserData.Single.isCheckIns && Define.interstitial_newPlacement == 0)
        {
            StartCoroutine(DelayIns());
        }
        var haveChangeSkin = UserData.Single.CheckActiveItem();
        // A skin reward fires when (level - 1000) % 3 is 0, the level is passed for the first
        // time, and an item is available; for example 1003 gives 0. After 0.5 s the box replaces
        // the bar, slides to x 0 over 0.8 s after another 0.5 s delay, animates, and 1.3 s later
        // opens ChangeSkinView. ShowBtns is not called on this path.
        if ((level - 1000) % 3 == 0 && UserData.Single.IsFirstPass(level) && haveChangeSkin)
        {
            var it = UserData.Single.GetActiveItem();
            skinProgress.fillAmount = 1;
            skinProgressTex.text = "100%";
            StaticUtils.DelayToDo(this, 0.5f, delegate ()
             {
                 boxEff.gameObject.SetActive(true);
                 skinProgress.transform.parent.gameObject.SetActive(false);
                 boxEff.DOLocalMoveX(0,0.8f,false).OnComplete(delegate()
                 {
                     boxEff.GetComponent<Animator>().Play("animation");
                     StartCoroutine(DelaySkin(it));
                 }).SetDelay(0.5f);
             }, false);
        }
        else
        {
            boxEff.gameObject.SetActive(false);
            if (haveChangeSkin)
            {
                // Progress comes from maxUnlockLevel: 1005 gives 4 % 3 = 1 (33%), 1006 gives 2
                // (66%), and 0 hides the bar.
                var v = (UserData.Single.maxUnlockLevel - 1001) % 3;

                if (v == 0)
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }
                else {
                    // 0.33 per step, so v = 2 fills 0.66.
                    skinProgress.fillAmount = v * 0.33f;
                    skinProgressTex.text = v*33 + "%";
                }
            }
            else
            {
                skinProgress.transform.parent.gameObject.SetActive(false);
            }
            ShowBtns();
        }
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;
        var data = UserData.Single;
       

        
        // The base gold is granted at once, before any doubling.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(),
            UserData.CoinChange.GameSuccess);
        // Ungreys the double button, which a doubling on an earlier win may have greyed.
        Utils.SetUIGrey(transform.Find("btns/Double"), false, true);
        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;
        doubleValueTex.text = (pass_Level_Gold*Define.Vedio_Double).ToString();
        // Progress moves on here in Init. On a branch map, reaching the end room resets the
        // branch, and any other room is marked passed. Otherwise, once maxUnlockLevel - 1000 is
        // more than maxLevelCnt, a random level is picked; if not, currLevel goes up by one.
        if (UserData.isBranchMap)
        {
            if (Map.currRoomId == UserData.currBranchTemplete.end)
            {
                data.ResetBranch(UserData.currBranchTemplete);
            }
            else
            {
                data.PassBranch(UserData.currBranchTemplete,Map.currRoomId);
            }
        }
        else
        {
            if (data.maxUnlockLevel - 1000 > data.maxLevelCnt)
            {
                data.currLevel = GetRandomLevel();
            }
            else
            {
                data.currLevel++;
            }
        }
    }

    public void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
        }
        StartCoroutine(DelayShowBtn());
    }

    private IEnumerator DelayShowBtn()
    {
        // Double shows at once; Continue and Reset appear 2.5 s later.
        doubleBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        contiune.gameObject.SetActive(true);
        reset.gameObject.SetActive(true);
    }

    IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
    }

    IEnumerator DelaySkin(object skinId)
    {
        yield return new WaitForSeconds(1.3f);
        UIManager.OpenWindow<ChangeSkinView>(-1, skinId);
    }

    void OnContinue(GameObject go)
    {
        // Continue is blocked while a doubling ad is pending.
        if (isClick || isClickDouble) return;
        isClick = true;
       
        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);
        }
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }
    void OnHome(GameObject go)
    {
        if (isClickHome) return;
        isClickHome = true;
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD,true);
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>();
        Map.Ins.Reset();
    }

    void OnDouble(GameObject go)
    {
        // A repeat tap, or a tap after doubling, shows the string with id "10000" instead.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        // Update clears isClickDouble once this 1.1 s timer runs out.
        time = 1.1f;
        isClickDouble = true;
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin,
        delegate(bool isSuccess)
        {
            //发放奖励
            if (isSuccess)
            {
                isDoubled = true;
                // With Vedio_Double 2 this adds 50 × 1 = 50, so the total is 100.
                GoldView.AddGold(pass_Level_Gold*(Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(),
                UserData.CoinChange.CoinDouble);
                Utils.SetUIGrey(transform.Find("btns/Double"), true, true);
                DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.LevelWin.ToString(),
                    UserData.RewardType.Coins.ToString(), pass_Level_Gold*(Define.Vedio_Double - 1));
            }
            else
            {
                isClickDouble = false;
            }
        }, delegate()
        {
            isClickDouble = false;
           
        }, null, true);
    }

    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            // When the timer runs out, the lock is cleared, even after a paid reward; isDoubled
            // still keeps a second one from being paid.
            if (time < 0)
            {
                // Clearing the lock at the end of the timer still leaves isDoubled set, which
                // blocks a second reward.
                isClickDouble = false;
            }
        }
    }

    private void OnReset(GameObject go)
    {
        if (isClickReset || isClickDouble)
        {
            return;
        }

        // The interstitial is shown before the replay when the new placement is on.
        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);
        }
        
        isClickReset = true;
        UIManager.CloseAllWindows();
        // Replays by reloading the current room through Map, not by loading a scene, then hides
        // the gold display and sends start tracking with 0.
        Map.Ins.LoadRoom(Map.currRoomId, true, null);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt(0);
    }

    /// <summary>
    /// Builds ten candidates, lv+11 to lv+20. Any above 1000+lvCnt wraps back by lvCnt, and a
    /// wrapped value of 1005 or less moves up by 5. Random.Range(0,9) picks an index from 0 to 8.
    /// For example, with lvCnt 50 and lv 1040 the candidates are 1051 to 1060, which wrap to 1001
    /// to 1010, and 1001 to 1005 become 1006 to 1010.
    /// </summary>
    private int GetRandomLevel()
    {
        var data = UserData.Single;
        System.Collections.Generic.List<int> ranL = new System.Collections.Generic.List<int>();
        int lvCnt = data.maxLevelCnt;
        int lv = data.currLevel;
        int max = 1000 + lvCnt;
        int r = 10;
        int toL = 0;
        for (int i = 1; i <= r; i++)
        {
            toL = lv + i + r;
            if (toL > max)
            {
                toL -= lvCnt;
                if (toL <= 1005)
                {
                    toL += 5;
                }
            }
            ranL.Add(toL);
           
        }
        return ranL[UnityEngine.Random.Range(0,9)];
    }
}
