/*
 * Screen listing branch levels in a recycling grid with a paged strip of ad images. Awake finds
 * children, registers buttons, shrinks cells on narrow screens, subscribes to purchase success and
 * hooks the grid callbacks; Init sizes both grids and hides the home animation, gold display and
 * guide, which OnClose restores. Tapping a cell opens its branch: story branches at their first
 * level may need a rewarded video, endless ones a NoAds purchase. OpenLevel loads the level's
 * resources and the game scene and, when the level is locked, offers a video to unlock it.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniFramework;
using static Widget;
using UnityEngine.UI;

public class StoriesView : BaseView
{
	/// <summary>
	/// Its length sets the page count and OnRefreshAdsCell indexes it by cell id.
	/// </summary>
	public Sprite[] adsImgList;

	Transform restoreBtn;
	Transform item;
	Transform adsItem;
    Transform scrolCon;
	Transform con;
	RectTransform scroCon;
	RectTransform scrollPoint;
	LoopLayoutGrid llg;
	/// <summary>
	/// One entry per created cell, in creation order; OnRefreshItemCell and the click handler index
	/// it by the cell's transform index, so that order must match the indexes.
	/// </summary>
	List<StoriesItem> caches = new List<StoriesItem>();

	PageView pv;
	LoopLayoutGrid adsLlg;

	void Awake()
    {
		// The view is kept when closed, so Awake runs once and each later open goes only through
		// Init.
		closeIsDestroy = false;
       
		con = transform.Find("Con");
		restoreBtn = transform.Find("Con/ReStore");
		scrollPoint = transform.Find("Con/ScrollView").GetComponent<RectTransform>();
        scrolCon = transform.Find("Con/ScrollView/Viewport/Content");
		item = transform.Find("Con/ScrollView/Viewport/Item");

		adsItem = transform.Find("Con/PageView/Viewport/Item");

		scroCon = scrolCon.GetComponent<RectTransform>();
		llg = scrolCon.GetComponent<LoopLayoutGrid>();

		pv = transform.Find("Con/PageView").GetComponent<PageView>();
		adsLlg = transform.Find("Con/PageView/Viewport/Content").GetComponent<LoopLayoutGrid>();

		EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Con/CloseBtn"), OnClose);
		EventHandle.RegistEvent<EventHandle.Click>(restoreBtn, OnRestore);

		if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
			Transform tittle = transform.Find("Con/Tittle");
			Vector3 pos = tittle.localPosition;
			// On notched screens the title moves down 90 units.
			tittle.localPosition = new Vector3(pos.x, pos.y-90, pos.z);
		}

        // Screens narrower than the 0.55979455 aspect scale cells, spacing and templates by the
        // ratio; 1080x2340 gives 0.4615, scale about 0.824, so a 300-wide cell becomes about 247.
        // Wider screens keep the authored sizes.
        float p = Screen.width * 1.0f / Screen.height;
        float scale = p / 0.55979455f;

        if (Screen.width * 1.0f / Screen.height < 0.55979455f)
        {
            Vector2 spacing = llg.spacing;
            Vector2 newsize = llg.cellSize;
            llg.cellSize = new Vector2(newsize.x * scale, newsize.y * scale);
            llg.spacing = new Vector2(spacing.x * scale, spacing.y * scale);

            spacing = adsLlg.spacing;
			newsize = adsLlg.cellSize;
            adsLlg.cellSize = new Vector2(newsize.x * scale, newsize.y * scale);
            adsLlg.spacing = new Vector2(spacing.x * scale, spacing.y * scale);

			Vector2 itemSize = item.GetComponent<RectTransform>().sizeDelta;
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x * scale, itemSize.y * scale);
			Vector2 adsItemSize = adsItem.GetComponent<RectTransform>().sizeDelta;
            adsItem.GetComponent<RectTransform>().sizeDelta = new Vector2(adsItemSize.x * scale, adsItemSize.y * scale);
        }

        // Added once in Awake and never removed here; OnPAISuccess checks for a destroyed view.
        MsgHandle.Instance.Add(Define.Msg.On_PAI_SUCCESS, OnPAISuccess);

        #region UI绘制
        llg.onCreateCellCall = OnCreate;  //首次创建回调，可以用来监听点击消息
        llg.onRefreshCellCall = OnRefreshItemCell;   //刷新绘制回调，在这个回调中来设置UI显示的内容，当UI参数值改变需要刷新界面的时候就用到它
        adsLlg.onRefreshCellCall = OnRefreshAdsCell;
        #endregion
    }

    /// <summary>
    /// Undoes what Init hid (home animation, gold bar, guide). The purchase listener added in Awake
    /// stays, as the view is kept for the next open.
    /// </summary>
    public void OnClose(GameObject g)
    {
        Close();
		MsgHandle.Instance.Dispatcher<bool>(Define.Msg.GUIDE_SHOW, true);
		UIManager.GetWindow<HomeView>().OnPlayAni(true);
		MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, true);

		UserData.isBranchMap = false;
    }

    void OnRestore(GameObject go)
    {
		// On success the restore dispatches On_PAI_SUCCESS, which hides this button through
		// OnPAISuccess.
		UserData.Single.RestorePurchase(()=> MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS));
	}

    /// <summary>
    /// Nothing happens if the resource check fails. With isPlayLogic false, a dialog offers a
    /// video; success unlocks the current level and runs the map action again, while failure, an
    /// error or closing the dialog goes to the dress screen.
    /// </summary>
    void OpenLevel(BranchTemplate bt, bool isPlayLogic)
    {
        var level = UserData.Single.GetBranchCurrLevel(bt);
        Map.CheckAndLoadRes(level, (bool success) =>
        {
            if (true == success)
            {
                UserData.isBranchMap = true;
                UserData.currBranchTemplete = bt;
                API.LoadSceneAnysc(API.Scene.GAMESCENE, () =>
                {
                    API.LoadBranchLevel(isPlayLogic);
                    if (!isPlayLogic)
                    {
                        //解锁新关卡
                        DialogBox.Create("观看视频解锁新关卡", () =>
                        {
                            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.ThirdOption, (bool succ) =>
                            {
                                if (succ)
                                {
                                    UserData.Single.UnlockBranch(bt, UserData.Single.GetBranchCurrLevel(bt));
                                    //再重新开启这关
                                    ActionMap.Ins.RunAction();
                                }
                                else
                                {
                                    //跳转到装修界面
                                    API.LoadDress();
                                }
                            }, () =>
                            {
                                //异常情况
                                API.LoadDress();
                            }, () =>
                            {
                                //跳转到装修界面
                                API.LoadDress();
                            });
                        }, () =>
                        {
                            //关闭消息界面
                            API.LoadDress();
                        });
                    }
                });
            } 
        });
    }

   
    public override void Init(params object[] objects)
    {
        base.Init();

		// The restore button is hidden on Android, when NoAds is owned, or when purchases are
		// disabled.
		if (Application.platform == RuntimePlatform.Android || UserData.Single.isNoADS || Common.IsIapDisabled())
		{
			restoreBtn.gameObject.SetActive(false);
		}

         // Reset after setting the count redraws each grid from the start on every open.
         llg.totalCount = (uint)BranchTemplate.Lis().Count;
         llg.Reset();

		adsLlg.totalCount = (uint)adsImgList.Length;
        adsLlg.Reset();

        UIManager.GetWindow<HomeView>().OnPlayAni(false);
		MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
		MsgHandle.Instance.Dispatcher<bool>(Define.Msg.GUIDE_SHOW, false);
    }

    /// <summary>
    /// Registered once per created cell; index is the cell's fixed transform index and bt is read
    /// at click time, so a recycled cell acts on the data it now shows.
    /// </summary>
    void OnCreate(int id, Transform trs, int index)
    {
        caches.Add(StoriesItem.Create(trs));
        EventHandle.RegistEvent<EventHandle.Click>(trs, (GameObject go) => {
            var bt = caches[index].bt;
			UserData GD = UserData.Single;
            // Type 1 is a story branch. Past its first level it opens with that level's lock
            // state; at the first level, an unlocked branch opens, otherwise a successful rewarded
            // video unlocks and opens it and a failed one does nothing.
            if(1 == bt.type) //story
            {
                var curLevel = GD.GetBranchCurrLevel(bt);
                if (curLevel > bt.begin)
                    OpenLevel(bt, GD.CheckBranchLevelUnlokck(bt, curLevel));
                else
                {
                    if (GD.CheckBranchLevelUnlokck(bt, bt.begin)) OpenLevel(bt,true);
                    else
                    {
                        //播放广告
                        DialogBox.Create("观看视频解锁新关卡", () =>
                        {
                            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.ThirdOption, (bool succ) =>
                            {
                                if (succ)
                                {
                                    GD.UnlockBranch(bt, curLevel);
                                    OpenLevel(bt, true);
                                }
                            }, null, null);
                        }, () =>
                        {
                        });
                    }
                }
            }
            else //endless
            {
                // Any other type needs the NoAds product; the purchase callback unlocks the first
                // level and opens it.
                if (GD.CheckBranchLevelUnlokck(bt, bt.begin)) OpenLevel(bt, true);
                else
                {
                    StoreTemplate store = StoreTemplate.Tem("NoAds");
                    GD.Buy(store.key, UserData.IapType.NoAds, store.IapId, 1, () =>
                    {
                        GD.UnlockBranch(bt, bt.begin);
                        OpenLevel(bt, true);
                    });
                }
            }


		});
	}

	void OnRefreshItemCell(int id, Transform trs, int trsIndex)
    {
        caches[trsIndex].Refresh(id);
    }

	void OnRefreshAdsCell(int id, Transform trs, int trsIndex)
    {
		trs.GetComponent<Image>().sprite = adsImgList[id];
	}

	//成功后移除购买按钮
	void OnPAISuccess()
    {
		// this != null uses Unity's destroyed-object check, needed because the purchase listener
		// outlives the view.
		if (this != null && restoreBtn != null)
			restoreBtn.gameObject.SetActive(false);
	}
}
