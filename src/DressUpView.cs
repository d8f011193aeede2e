/*
 * Runs the dress-up screen, where the player buys or equips skins (mode 1) or furniture
 * decorations (mode 2), as chosen by the static DressType. Init builds one type button per
 * UserData.DressType value in the mode's range and selects the first one. Selecting a type dims
 * the other buttons, scrolls the item list and calls RefreshItemByType, which fills a growing pool
 * of DressItem cells from table data. Tapping a cell calls RefreshDressByItem, which equips an
 * owned item, spends gold or shows a reward ad, and then redraws the list; IsClick blocks further
 * taps while an ad is open. Closing saves the equipped decoration keys in mode 2 and slides the
 * view away before opening the home screen.
 */
using MiniFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 换装界面
/// </summary>
public class DressUpView : BaseView
{

    /// <summary>
    /// Set before Init runs. A value of 1 lists dress types 0 to 2 and uses the skin path, 2 lists
    /// types 3 to 9 and uses the decoration path, and any other value builds no type buttons and
    /// buys nothing.
    /// </summary>
    public static int DressType = 0;

    #region Public Variable
    /// <summary>
    /// DressTypeNode父挂载节点
    /// </summary>
    private Transform DressTypeNode;

    /// <summary>
    /// DressItemNode父挂载节点
    /// </summary>
    private Transform DressItemNode;

    /// <summary>
    /// 类型Item
    /// </summary>
    private GameObject TypeItemPrefab;

    /// <summary>
    /// Item
    /// </summary>
    private GameObject ItemPrefab;

    /// <summary>
    /// 当前装备的Item模型
    /// </summary>
    private ItemTemplate currSelectDress = null;

    /// <summary>
    /// 当前装备的模型
    /// </summary>
    private ItemTemplate currSelectDecoration = null;

    /// <summary>
    /// 类型滚动视口
    /// </summary>
    private ScrollRect TypeScrollView;

    /// <summary>
    /// Item滚动视口
    /// </summary>
    private ScrollRect ItemScrollView;

    /// <summary>
    /// 是否被点击
    /// </summary>
    private bool IsClick = false;
    #endregion 

    #region Private Variable

    /// <summary>
    /// DressTypeItem列表
    /// </summary>
    List<DressTypeItem> DressTypeItemList = new List<DressTypeItem>();

    /// <summary>
    /// DressItemList列表
    /// </summary>
    List<DressItem> DressItemList = new List<DressItem>();

    #endregion


    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // These paths must exist in the view prefab; the Content nodes found below are the parents
        // for the type buttons and item cells.
        TypeScrollView = transform.Find("DressNode/DressTypeScrollView").GetComponent<ScrollRect>();
        ItemScrollView = transform.Find("DressNode/DressItemScrollView").GetComponent<ScrollRect>();

        DressTypeNode = transform.Find(string.Format("DressNode/DressTypeScrollView/Viewport/Content"));
        DressItemNode = transform.Find(string.Format("DressNode/DressItemScrollView/Viewport/Content"));

        // Both prefabs are loaded once here and are instantiated later by Init and
        // RefreshItemByType.
        TypeItemPrefab = Resources.Load<GameObject>("UI/Prefab/DressUpViewItem/DressTypeItem");
        ItemPrefab = Resources.Load<GameObject>("UI/Prefab/DressUpViewItem/DressItem");

        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("DressNode/Close"), OnClose);

        // Creates the shared gold counter the first time, or makes its panel visible again.
        GoldView.Show();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="obj"></param>
    private void OnClose(GameObject obj)
    {
        API.ShowOrHideBanner(true);
        // In decoration mode, each of the seven decoration types sends its equipped entry on
        // close. The key is the type name, then "_0", then the equipped index, so a type T with
        // index 2 gives "T_02" and index 12 gives "T_012".
        if(DressType == 2)
        {
            var mDic = UserData.Single.GetEquipDressDic();
            for (int i = 3; i <= 9; i++)
            {
                string type = ((UserData.DressType)i).ToString();
                int index = mDic[type];
                string nextKey = type + "_0" + index;
                UserData.Single.SendSaveFurniture(nextKey);
            }
        }


        CameraController.Instanse.ResetCamera();
        // Moves the view 1200 units down over 0.3 seconds; the guide message, Close and the home
        // window all wait in OnComplete, so the slide finishes before the view goes away.
        transform.DOLocalMoveY(transform.localPosition.y - 1200, 0.3f).OnComplete(() =>
       {
            MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
           this.Close();
            UIManager.OpenWindow<HomeView>();
       });
    }

    /// <summary>
    /// 重置所有Item挑选状态
    /// </summary>
    private void ResetItemSelect()
    {


        foreach (var item in DressItemList)
        {
            item.Reset();
        }
    }

    /// <summary>
    /// 刷新换装界面
    /// </summary>
    /// <param name="config"></param>
    public void RefreshDressByItem(ItemTemplate config)
    {
        // While a reward ad is open, every further item tap only shows a message, so a second
        // purchase cannot start before the first callback clears IsClick.
        if (IsClick)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        // A tap is refused only when the item is not owned and gold is below its productPrice.
        // With 200 gold, a 300-coin unowned item opens CoinNotEnoughView, while an owned item
        // passes at any gold. This check uses productPrice for every BuyType.
        if (UserData.Single.gold < config.productPrice && !UserData.Single.CheckIsOwn(config.key))
        {
            ShowCoinNotEnough();
            return;
        }


        ResetItemSelect();

        // The dress type is the key text before the first underscore, e.g. key "T_03" gives "T";
        // it is the table key that RefreshItemByType looks up.
        string type = config.key.Split('_')[0];
        switch (DressType)
        {
            case 1:
                // A tap on the item already chosen does nothing once it is owned; currSelectDress is
                // set before the buy, so an item whose ad failed can be tapped again.
                if (currSelectDress != null && currSelectDress.key == config.key && UserData.Single.CheckIsOwn(config.key))
                {
                    return;
                }
                currSelectDress = config;


                //添加装束时先判断是否已有，皮肤解锁顺序：先解锁顺序
                if (!UserData.Single.CheckIsOwn(config.key))
                {
                    // BuyType 2 unlocks through a reward ad; any other BuyType is paid in coins.
                    if (config.BuyType == 2)
                    {
                        IsClick = true;
                        // The purchase finishes only in this callback, after the list has already
                        // been redrawn at the end of this method with the item still unowned, so a
                        // success redraws it again. Success, failure and the second callback
                        // passed to ShowRewardAds each clear IsClick.
                        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.GetSkin_shop, (success) =>
                        {
                            if (success)
                            {
                                UserData data = UserData.Single;

                                data.UnLock(config);

                                data.SendGetSkin(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                                // The message carries the equipped index of cloth, hair and shoes
                                // together, whichever of them changed.
                                MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, data.GetEquipDressIndex(UserData.DressType.cloth),
                                data.GetEquipDressIndex(UserData.DressType.hair), data.GetEquipDressIndex(UserData.DressType.shoes));
                                IsClick = false;
                                RefreshItemByType(type);
                                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);

                                DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.GetSkin_shop.ToString(),
                                UserData.RewardType.Skin.ToString(), 1);

                            }
                            else
                            {

                                MessageBox.Create(Common.GetString("10026"));
                                IsClick = false;
                            }
                        },()=>{ IsClick = false;}, null, true);
                    }
                    else
                    {
                        var data = UserData.Single;
                        // Gold was checked at the top, so for example 500 gold minus a 300 price
                        // leaves 200; REFRESH_GOLD then redraws the gold counter from that value.
                        data.gold -= config.productPrice;
                        //资源消费埋点
                        DeltaDNAEventHelper.TrackGameEconomyEvent(data.maxUnlockLevel, data.gold.ToString(), "Coin",
                        config.productPrice, false, UserData.CoinChange.DressSkin.ToString());

                        MsgHandle.Instance.Dispatcher(Define.Msg.REFRESH_GOLD);
                        data.UnLock   (config);

                        data.SendGetSkin(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                        MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, data.GetEquipDressIndex(UserData.DressType.cloth),
                            data.GetEquipDressIndex(UserData.DressType.hair), data.GetEquipDressIndex(UserData.DressType.shoes));
                        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);
                    }

                }
                else
                {
                    // For an owned item, it becomes the equipped one for its type, the dress state
                    // is saved, and CHANGE_SKIN is sent with the new indices.
                    var data = UserData.Single;
                    data.AddEquipDress(config.key);
                    UserData.Single.SaveDressInfo();
                    UserData.Single.AddToShow(config);
                    MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, data.GetEquipDressIndex(UserData.DressType.cloth),
                    data.GetEquipDressIndex(UserData.DressType.hair), data.GetEquipDressIndex(UserData.DressType.shoes));
                    MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);
                }

                break;
            case 2:
                // Same repeat-tap guard as the skin path, tracked separately in
                // currSelectDecoration.
                if (currSelectDecoration != null && currSelectDecoration.key == config.key && UserData.Single.CheckIsOwn(config.key))
                {
                    return;
                }
                currSelectDecoration = config;
                // ContainsParts is sent together with the item's Index in each CHANGE_DECORATION
                // message below.
                string name = config.ContainsParts;

                //添加装饰时先判断是否已有，皮肤解锁顺序：先解锁顺序
                if (!UserData.Single.CheckIsOwn(config.key))
                {
                    if (config.BuyType == 2)
                    {
                        IsClick = true;
                        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.GetFurniture_shop, (bool success) =>
                        {
                            if (success)
                            {
                                UserData.Single.UnLock(config);
                                UserData.Single.SendGetFurniture(config.key, config.BuyType, UserData.SkinSource.DRESSUP);

                                MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, name);
                                RefreshItemByType(type);
                                IsClick = false;

                                DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.GetFurniture_shop.ToString(),
                                UserData.RewardType.Furniture.ToString(), 1);
                            }
                            else
                            {
                                MessageBox.Create(Common.GetString("10026"));
                                IsClick = false;
                            }
                        }, () => { IsClick = false; }, null, true);
                    }
                    else
                    {
                        var data = UserData.Single;
                        data.gold -= config.productPrice;

                        //消费埋点
                        DeltaDNAEventHelper.TrackGameEconomyEvent(data.maxUnlockLevel, data.gold.ToString(), "Coin",
                        config.productPrice, false, UserData.CoinChange.DressFurniture.ToString());

                        MsgHandle.Instance.Dispatcher(Define.Msg.REFRESH_GOLD);
                        data.UnLock(config);
                        data.SendGetFurniture(config.key, config.BuyType, UserData.SkinSource.DRESSUP);

                        MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, name);
                    }

                }
                else
                {
                    // For an owned decoration, it is shown, marked as equipped for its type,
                    // announced by CHANGE_DECORATION and saved.
                    UserData.Single.AddToShow(config);

                    UserData.Single.AddEquipDress(config.key);
                    MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, name);
                    UserData.Single.SaveDressInfo();
                }

                break;
            default:
                break;
        }

        // Runs on every path, including before an ad answers, so the equip flags and prices match
        // the state at this point.
        RefreshItemByType(type);
    }

    //弹出Tip
    private void ShowCoinNotEnough()
    {
        UIManager.OpenWindow<CoinNotEnoughView>();
    }

    /// <summary>
    /// 装备是否拥有
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private bool GetIsOwn(string name)
    {
        return UserData.Single.CheckIsOwn(name);
    }


    /// <summary>
    /// 获得某类型装备的index值
    /// </summary>
    /// <param name="typeName"></param>
    /// <returns></returns>
    private int GetEquipIndexByTypeName(UserData.DressType typeName)
    {
        return UserData.Single.GetEquipDressIndex(typeName);
    }

    private int GetEquipIndexByTypeName(string typeName)
    {
        return UserData.Single.GetEquipDressIndex(typeName);
    }

    /// <summary>
    /// 重置滚动视口位置
    /// </summary>
    public void ScrollReset()
    {
        // Tweens the item list's normalizedPosition to (0, 0) over 0.2 seconds instead of jumping
        // there.
        DOTween.To(() => ItemScrollView.normalizedPosition,
            x => ItemScrollView.normalizedPosition = x,
            new Vector2(0, 0), 0.2f);
    }

    /// <summary>
    /// 刷新Item（根据类型获取Item）
    /// </summary>
    /// <param name="typeName"></param>
    public void RefreshItemByType(string typeName)
    {
        // The type's table row holds its item keys separated by commas; pooled cells are matched
        // to these keys by position.
        string[] ItemList = RollerTemplate.Tem(typeName).Items.Split(',');

        // With 5 cells and 3 keys, cells 0 to 2 are refreshed and cells 3 and 4 are hidden. With 3
        // cells and 5 keys, cells 0 to 2 are refreshed and two new cells are added. Equal counts
        // take the second branch and create no cells.
        if (DressItemList.Count > ItemList.Length)
        {
            for (int i = 0; i < DressItemList.Count; i++)
            {
                if (i < ItemList.Length)
                {
                    ItemTemplate config = ItemTemplate.Tem(ItemList[i]);
                    bool isEquied = false;
                    bool isOwn = GetIsOwn(ItemList[i]);

                    // An item counts as equipped when its Index equals the equipped index stored
                    // for this type.
                    isEquied = GetEquipIndexByTypeName(typeName) == config.Index;

                    DressItemList[i].Refresh(config, isOwn, isEquied);
                }
                else
                {
                    DressItemList[i].Hide();
                }
            }
        }
        else
        {
            for (int i = 0; i < ItemList.Length; i++)
            {
                if (i < DressItemList.Count)
                {
                    ItemTemplate config = ItemTemplate.Tem(ItemList[i]);
                    bool isEquied = false;
                    bool isOwn = GetIsOwn(ItemList[i]);

                    isEquied = GetEquipIndexByTypeName(typeName) == config.Index;

                    DressItemList[i].Refresh(config, isOwn, isEquied);
                }
                else
                {
                    //创建Item
                    ItemTemplate config = ItemTemplate.Tem(ItemList[i]);
                    GameObject obj = GameObject.Instantiate(ItemPrefab);
                    // SetParent keeps the world transform by default, so the local scale is set
                    // back to one after reparenting.
                    obj.transform.SetParent(DressItemNode);
                    obj.transform.localScale = Vector3.one;
                    obj.name = this.name;
                    DressItem dressItem = obj.GetComponent<DressItem>();
                    bool isOwn = GetIsOwn(ItemList[i]);
                    bool isEquied = GetEquipIndexByTypeName(typeName) == config.Index;
                    // New cells go through SetData so they get this view as their owner; reused
                    // cells only need Refresh.
                    dressItem.SetData(this, config, isOwn, isEquied);
                    DressItemList.Add(dressItem);
                }
            }
        }
    }

    public override void Init(params object[] objects)
    {
        DressTypeItemList.Clear();
        List<string> TypeList = new List<string>();

        if (DressType == 1)
        {
            for (int i = 0; i <= 2; i++)
            {
                // Enum values are turned into their names, which are also the RollerTemplate keys
                // read below.
                TypeList.Add(((UserData.DressType)i).ToString());
            }
        }
        else if (DressType == 2)
        {
            for (int i = 3; i <= 9; i++)
            {
                TypeList.Add(((UserData.DressType)i).ToString());
            }
        }

        foreach (string str in TypeList)
        {
            RollerTemplate config = RollerTemplate.Tem(str);
            GameObject obj = GameObject.Instantiate(TypeItemPrefab);
            obj.transform.SetParent(DressTypeNode);
            obj.transform.localScale = Vector3.one;
            obj.name = str;
            DressTypeItem item = obj.GetComponent<DressTypeItem>();
            item.SetData(this, config.key, config.Icon);
            DressTypeItemList.Add(item);
        }

        // Selecting the first type fills the item list; with no types, the list is left as it is.
        if (DressTypeItemList.Count >= 1)
        {
            DressTypeItemList[0].OnSelect();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Stops any coroutines still running on this view as it is destroyed.
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Sets every type button back to half alpha; OnSelect then restores full alpha on the chosen
    /// one.
    /// </summary>
    public void ResetTypeItemSelect()
    {
        foreach (var item in DressTypeItemList)
        {
            item.Reset();
        }
    }

}
