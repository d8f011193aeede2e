/*
 * Runs the level-win result screen. Init plays the win sound, credits pass_Level_Gold coins and
 * offers a rewarded video that adds the double bonus. It shows Continue and Reset after a delay,
 * unless this is a first pass of every third level with an active item, in which case a box
 * animation plays and ChangeSkinView opens. Init also advances the player's current level right
 * away, before any button is pressed. A cross-promo panel chosen by device class is moved under
 * the UI root, shown after a delay and destroyed with this view. Click flags block repeated taps,
 * and a pending double ad also blocks Continue and Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class ResultDView : BaseView
{
    Text goldTex;
    Text doubleValueTex;
    Text doubleCntTex;
    Image skinProgress;
    Text skinProgressTex;
    Transform doubleBtn;
    Transform contiune;
    Transform boxEff;
    Transform reset;

    RectTransform CrossPromo;
    RectTransform CrossPromoViewipad;
    RectTransform CrossPromoViewiponeX;
    Transform CrossPromoa;
    Transform CrossPromob;
    Transform CrossPromoc;
    Transform CrossPromoViewipada;
    Transform CrossPromoViewipadb;
    Transform CrossPromoViewipadc;
    Transform CrossPromoViewiponeXa;
    Transform CrossPromoViewiponeXb;
    Transform CrossPromoViewiponeXc;

    bool isClick;
    bool isClickHome;
    float time;
    bool isClickDouble;
    bool isDoubled;
    bool isClickReset;

    /// <summary>
    /// Awake runs once per object, so child lookups and click registrations happen here, while Init
    /// resets the per-showing state.
    /// </summary>
    private void Awake()
    {
        closeIsDestroy = false;

        CrossPromo = transform.Find("CrossPromoView").GetComponent<RectTransform>();
        CrossPromoa = CrossPromo.Find("a");
        CrossPromob = CrossPromo.Find("b");
        CrossPromoc = CrossPromo.Find("c");

        CrossPromoViewipad = transform.Find("CrossPromoViewipad").GetComponent<RectTransform>();
        CrossPromoViewipada = CrossPromoViewipad.Find("a");
        CrossPromoViewipadb = CrossPromoViewipad.Find("b");
        CrossPromoViewipadc = CrossPromoViewipad.Find("c");

        CrossPromoViewiponeX = transform.Find("CrossPromoViewiponeX").GetComponent<RectTransform>();
        CrossPromoViewiponeXa = CrossPromoViewiponeX.Find("a");
        CrossPromoViewiponeXb = CrossPromoViewiponeX.Find("b");
        CrossPromoViewiponeXc = CrossPromoViewiponeX.Find("c");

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

        //双倍
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);

        // OnEnable doubles as the SHOW_RESULT_CROSS handler, so that message re-runs the panel
        // reparenting and the delayed ShowCross. OnDestroy removes it.
        MsgHandle.Instance.Add(Define.Msg.SHOW_RESULT_CROSS, OnEnable);

        // The gold background spins one full turn every 3 s, looping forever. FastBeyond360 makes
        // the 360° target an actual turn instead of no movement.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0, 0, 360f), 3f, RotateMode.FastBeyond360)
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

        // The box starts where the skin progress bar sits, then slides to x = 0 in the skin path
        // below.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);

        // Captured before the level advance at the end of Init, so the skin check uses the level
        // just passed.
        var pass_Skin_Level = UserData.Single.currLevel;

        if (UserData.Single.isCheckIns && Define.interstitial_newPlacement == 0)
        {
            StartCoroutine(DelayIns());
        }

        bool isHasItem = UserData.Single.CheckActiveItem();
        // Only levels whose offset from 1000 is a multiple of 3 qualify: 1003 gives 3 % 3 = 0,
        // while 1004 gives 1. The level must also be passed for the first time, with an active
        // item available.
        if ((pass_Skin_Level - 1000) % 3 == 0 && UserData.Single.IsFirstPass(pass_Skin_Level) && isHasItem)
        {
            ItemTemplate it = UserData.Single.GetActiveItem();

            // Timeline: the bar shows 100%, then after 0.5 s it is swapped for the box. After
            // another 0.5 s delay the box slides for 0.8 s, plays its animation, and 1.3 s later
            // opens ChangeSkinView with the item. ShowBtns is not called on this path.
            skinProgress.fillAmount = 1;
            skinProgressTex.text = "100%";
            this.DelayToDo(0.5f, () =>
            {
                boxEff.gameObject.SetActive(true);
                skinProgress.transform.parent.gameObject.SetActive(false);

                boxEff.DOLocalMoveX(0, 0.8f).OnComplete(() =>
                {
                    boxEff.GetComponent<Animator>().Play("animation");
                    StartCoroutine(DelaySkin(it));
                }).SetDelay(0.5f);
            });
        }
        else
        {
            boxEff.gameObject.SetActive(false);
            if (isHasItem)
            {
                // Progress toward the next skin comes from maxUnlockLevel, not the level just
                // passed. 1005 gives 4 % 3 = 1, which is 33%, and 1006 gives 66%. 1007 gives 0, so
                // the bar is hidden.
                var showSkinLevel = (UserData.Single.maxUnlockLevel - 1001) % 3;
                if (showSkinLevel == 0)
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    skinProgress.fillAmount = showSkinLevel * 0.33f;
                    skinProgressTex.text = $"{showSkinLevel * 33}%";
                }
            }
            else
            {
                skinProgress.transform.parent.gameObject.SetActive(false);
            }

            ShowBtns();
        }

        // These flags persist on the object, so each showing must clear them or the buttons would
        // stay locked.
        isClick = false;
        this.isClickDouble = false;
        this.isDoubled = false;
        this.isClickHome = false;
        this.isClickReset = false;

        var userData = UserData.Single;

        // The base coins are added immediately. The double label shows the total after doubling,
        // and a successful ad adds only the difference. With Vedio_Double = 2: 50 now plus 50
        // later equals the 100 displayed.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(), UserData.CoinChange.GameSuccess);
        // Undoes the grey applied by a previous successful double.
        Utils.SetUIGrey(transform.Find("btns/Double"), false);

        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;
        doubleValueTex.text = (pass_Level_Gold * Define.Vedio_Double).ToString();

        // Branch maps record the branch pass. When maxUnlockLevel - 1000 exceeds maxLevelCnt, the
        // next level is picked at random. Otherwise the game moves to the following level.
        if (UserData.isBranchMap)
        {
            userData.PassBranch(UserData.currBranchTemplete, Map.currRoomId);
        }
        else if (userData.maxUnlockLevel - 1000 > userData.maxLevelCnt)
        {
            userData.currLevel = GetRandomLevel();
        }
        else
        {
            userData.currLevel++;
        }
    }

    /// <summary>
    /// The double button appears at once, and Continue and Reset appear 2.5 s later through
    /// DelayShowBtn.
    /// </summary>
    public void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
        }

        StartCoroutine(DelayShowBtn());
    }

    IEnumerator DelayShowBtn()
    {
        doubleBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        contiune.gameObject.SetActive(true);
        reset.gameObject.SetActive(true);
    }

    /// <summary>
    /// Used only when placement is 0. With placement 1, interstitials are shown on Continue and
    /// Reset instead.
    /// </summary>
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

    /// <summary>
    /// isClick is cleared only by Init, so Continue fires once per showing. It is refused while a
    /// double ad is pending.
    /// </summary>
    void OnContinue(GameObject go)
    {
        if (isClick || isClickDouble)
        {
            return;
        }
        else
        {
            isClick = true;
        }

        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);
        }

        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void OnHome(GameObject go)
    {
        if (isClickHome)
        {
            return;
        }
        else
        {
            isClickHome = true;
        }

        // Shows the gold bar again, then replaces every window with HomeView and resets the map.
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>(-1);
        Map.Ins.Reset();
    }

    /// <summary>
    /// Counts down the 1.1 s set in OnDouble. When time drops below zero, the double lock is
    /// released even if no ad callback has arrived.
    /// </summary>
    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                isClickDouble = false;
            }
        }
    }

    void OnDouble(GameObject go)
    {
        // Repeated taps, and taps after a completed double, get a message instead of a second ad.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        // The lock is also cleared when the ad fails or closes. A successful double sets
        // isDoubled, which stops a second payout.
        time = 1.1f;
        isClickDouble = true;

        // Records the highest unlocked level as the reward video id before the ad is shown.
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;

        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, (isSuccess) =>
        {
            if (isSuccess)
            {
                isDoubled = true;
                GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1),
                    transform.Find("btns/Double/Gold").GetComponent<RectTransform>(),
                    UserData.CoinChange.CoinDouble);

                Utils.SetUIGrey(transform.Find("btns/Double"), true);
                // Tracks only the bonus amount, pass_Level_Gold * (Vedio_Double - 1), not the base
                // coins.
                DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.LevelWin.ToString(),
                    UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
            }
            else
            {
                isClickDouble = false;
            }
        }, () =>
        {
            isClickDouble = false;
        }, null, true);
    }

    /// <summary>
    /// Replays the current room. It is guarded like Continue, but clears isClickReset only in Init.
    /// </summary>
    void OnReset(GameObject go)
    {
        if (isClickReset || isClickDouble)
        {
            return;
        }

        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);
        }

        isClickReset = true;
        UIManager.CloseAllWindows();
        // Reloads the current room id. For a non-branch map, Init has already advanced currLevel,
        // while the room being replayed is the one just finished.
        Map.Ins.LoadRoom(Map.currRoomId);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);

        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt(0);
    }

    /// <summary>
    /// Each device class gets its own panel layout. The panel is moved under UiRoot, out of this
    /// view's hierarchy, so OnDestroy must destroy it explicitly.
    /// </summary>
    void OnEnable()
    {
        if (WJUtils.IsIPad())
        {
            CrossPromoViewipad.SetParent(UIManager.UiRoot);
        }
        else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            CrossPromoViewiponeX.SetParent(UIManager.UiRoot);
        }
        else
        {
            CrossPromo.SetParent(UIManager.UiRoot);
        }

        Invoke("ShowCross", 0.5f);
    }

    /// <summary>
    /// Cancels a ShowCross that has not run yet, so a closed view cannot show the panel.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("ShowCross");
        API.HideNewCrossHop(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Remove(Define.Msg.SHOW_RESULT_CROSS, OnEnable);

        // Uses the same device tests as OnEnable, so the panel destroyed is the one that was
        // reparented.
        if (WJUtils.IsIPad())
        {
            Destroy(CrossPromoViewipad.gameObject);
        }
        else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            Destroy(CrossPromoViewiponeX.gameObject);
        }
        else
        {
            Destroy(CrossPromo.gameObject);
        }
    }

    /// <summary>
    /// Runs after 0.5 s through Invoke, so it rechecks that the view is still active.
    /// </summary>
    void ShowCross()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        //如果定制皮肤界面正在打开 不显示结算界面的插屏
        if (UIManager.IsActiveWindow<ChangeSkinView>())
        {
            return;
        }

        // The device branches must match OnEnable so the panel shown is the one moved under
        // UiRoot.
        if (WJUtils.IsIPad())
        {
            API.ShowNewCrossForCenterBottomHop(2, CrossPromoViewipad, CrossPromoViewipada, CrossPromoViewipadb, CrossPromoViewipadc);
        }
        else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            API.ShowNewCrossForCenterBottomHop(2, CrossPromoViewiponeX, CrossPromoViewiponeXa, CrossPromoViewiponeXb, CrossPromoViewiponeXc);
        }
        else
        {
            API.ShowNewCrossForCenterBottomHop(2, CrossPromo, CrossPromoa, CrossPromob, CrossPromoc);
        }       
    }

    /// <summary>
    /// A fixed base reward of 50 coins per level. The double bonus and its labels are derived from
    /// it.
    /// </summary>
    int pass_Level_Gold = 50;

    /// <summary>
    /// Builds ten candidates, currLevel + 11 through currLevel + 20, and returns one at random.
    /// Random.Range with ints excludes the upper bound, so the index is 0 to 9.
    /// </summary>
    private int GetRandomLevel()
    {
        var userData = UserData.Single;
        var pool = new List<int>();

        var cnt = userData.maxLevelCnt;
        var currLevel = userData.currLevel;

        var maxLevel = 1000 + cnt;

        var top = 10;
        var lastLevel = 0;
        //添加10关
        for (var ci = 1; ci <= 10; ci++)
        {
            lastLevel = currLevel + ci + top;
            // Candidates past the last level wrap back by cnt. If a wrapped value lands at or
            // below 1005, it is pushed up by 5. With cnt = 50 and currLevel = 1040, the first
            // candidate 1051 wraps to 1001 and becomes 1006.
            if (lastLevel > maxLevel)
            {
                lastLevel = lastLevel - cnt;
                if (lastLevel <= 1005)
                {
                    lastLevel += 5;
                }
            }

            pool.Add(lastLevel);
        }

        return pool[UnityEngine.Random.Range(0, pool.Count)];
    }
        
}
