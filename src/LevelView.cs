/*
 * Shows a scrolling grid of levels built on a recycling LoopLayoutGrid. Init snapshots the current
 * and highest unlocked level, sets the cell count and resets the grid. The grid then calls
 * OnCreate for each new cell and Refresh whenever a cell is bound to a level index. Refresh names
 * each cell after its level id, and OnCreate's click handler parses that name to start the level
 * if it is unlocked. Opening hides the home animation, gold display and guide, and OnClose
 * restores them.
 */
using System;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class LevelView : BaseView
{
    private Transform item;
    private Transform scrolCon;
    private Transform con;
    private RectTransform scroCon;
    private RectTransform scrollPoint;
    private LoopLayoutGrid llg;
    private Vector2 space, size;
    private Image currImg, lockImg, finishImg;
    private Tween tween;

    private int currLevel;
    private int passLevel;
    private int tweenTrsIndex = -1;

    private void Awake()
    {
        closeIsDestroy = false;
        currImg = transform.Find("curr").GetComponent<Image>();
        lockImg = transform.Find("lock").GetComponent<Image>();
        finishImg = transform.Find("finish").GetComponent<Image>();
        con = transform.Find("Con");
        scrollPoint = transform.Find("Con/ScrollView").GetComponent<RectTransform>();
        scrolCon = transform.Find("Con/ScrollView/Viewport/Content");
        item = transform.Find("Con/ScrollView/Viewport/Item");
        scroCon = scrolCon.GetComponent<RectTransform>();
        llg = scrolCon.GetComponent<LoopLayoutGrid>();

        // The unscaled spacing and cell size are kept so that the narrow-screen scaling below
        // always starts from the prefab values.
        space = llg.spacing;
        size = llg.cellSize;
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Con/CloseBtn"), OnClose);

        //刘海屏
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var pos = transform.Find("Con/Tittle");
            pos.localPosition = pos.localPosition - new Vector3(0, 90);
        }

        // Screens narrower than this width-to-height ratio shrink the cells, spacing and item
        // template proportionally. For example, 1080x2340 gives about 0.4615, so wScale is about
        // 0.4615 / 0.5598 ≈ 0.824.
        if ((float) Screen.width / Screen.height < 0.55979455f)
        {
            var wScale = (float) Screen.width / Screen.height / 0.55979455f;

            llg.cellSize = new Vector2(size.x * wScale, size.y * wScale);
            llg.spacing = new Vector2(space.x * wScale, space.y * wScale);
            var itemSize = item.GetComponent<RectTransform>().sizeDelta;
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x * wScale, itemSize.y * wScale);
        }

        // The grid drives cell setup and binding through these callbacks; this view never
        // instantiates cells itself.
        llg.onCreateCellCall = OnCreate;
        llg.onRefreshCellCall = Refresh;
    }

    public void OnClose(GameObject g)
    {
        Close();
        // Reverses what Init did: the guide, home animation and gold display are shown again.
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
        UIManager.GetWindow<HomeView>().OnPlayAni(true);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
    }

    private void OpenLevel(int level)
    {
        Map.Ins.LoadRoom(level, true, null);
        UIManager.CloseAllWindows();
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.LEVEL_SELECT);
        UserData.Single.SendGameStartMt(0);
        Close();
    }

    public override void Init(params object[] objects)
    {
        base.Init();
        currLevel = UserData.Single.currLevel;
        passLevel = UserData.Single.maxUnlockLevel;
        // Only level 0 to maxLevelCnt - 1 indexes exist in the grid. Reset rebuilds the cells so
        // that the fresh snapshots above are used.
        llg.totalCount = (uint) UserData.Single.maxLevelCnt;
        llg.Reset();
        UIManager.GetWindow<HomeView>().OnPlayAni(false);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, false);
    }

    private void OnCreate(int id, Transform trs, int index)
    {
        // The handler is registered once per created cell, but it reads go.name at click time, so
        // a recycled cell starts whichever level it currently shows.
        EventHandle.RegistEvent<EventHandle.Click>(trs, go =>
        {
            var levelId = int.Parse(go.name);
            // Unlock state is read again at click time rather than from the passLevel snapshot; a
            // locked level shows message "10016" instead.
            if (levelId <= UserData.Single.maxUnlockLevel)
            {
                Map.CheckAndLoadRes(levelId, success =>
                {
                    if (success)
                    {
                        UserData.Single.currLevel = levelId;
                        API.LoadSceneAnysc(API.Scene.GAMESCENE, API.LoadNormalLevel);
                    }
                });
            }
            else
            {
                MessageBox.Create(Common.GetString("10016"));
            }
        });
    }

    private void Refresh(int id, Transform trs, int trsIndex)
    {
        // Grid index 0 maps to level 1001 and is labelled "1", so level ids and labels always
        // differ by 1000.
        var lev = id + 1001;
        var img = trs.Find("Image").GetComponent<Image>();
        var text = trs.Find("Name");
        if (lev == currLevel)
        {
            // Only one pulse tween exists; when the current level lands in a different recycled
            // cell the old tween is rewound, which puts its cell back to scale 1, and killed before
            // a new one starts.
            if (tweenTrsIndex != trsIndex && tween != null)
            {
                tween.Rewind();
                tween.Kill(true);
                tween = null;
            }

            if (tween == null)
            {
                trs.localScale = Vector3.one;
                tween = trs.DOScale(1.1f, 0.6f).SetLoops(-1, LoopType.Yoyo);
                tweenTrsIndex = trsIndex;
            }
            else
            {
                tween.Play();
            }
        }
        else if (tweenTrsIndex == trsIndex && lev != currLevel)
        {
            trs.localScale = Vector3.one;
            tween.Pause();
        }


        // Levels up to passLevel show the finished sprite with their number, except the current
        // level, which shows the current sprite. Higher levels show the lock sprite and hide the
        // number.
        if (lev <= passLevel)
        {
            if (lev == currLevel)
            {
                img.sprite = currImg.sprite;
            }
            else
            {
                img.sprite = finishImg.sprite;
            }

            text.gameObject.SetActive(true);
            text.GetComponent<Text>().text = (id + 1).ToString();
        }
        else
        {
            text.gameObject.SetActive(false);
            img.sprite = lockImg.sprite;
        }

        // The cell name carries the level id that OnCreate's click handler parses.
        trs.name = lev.ToString();
    }
}
