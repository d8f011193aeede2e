/*
 * One selectable cell in the dress-up item list. Awake finds its child nodes by fixed path and
 * registers its click. The owning view then calls SetData once, which stores the view and fills
 * the cell through Refresh, and later reuses the cell by calling Refresh or Hide directly. A click
 * passes the stored config back to the owner's RefreshDressByItem, so SetData has to run before
 * the cell can be clicked.
 */
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 换装Item脚本
/// </summary>
public class DressItem : MonoBehaviour
{
    #region Private   Variable

    /// <summary>
    /// DressItem的控制者
    /// </summary>
    private DressUpView Owner;

    /// <summary>
    /// 配置表信息
    /// </summary>
    private ItemTemplate Config;

    /// <summary>
    /// Item未被选中背景
    /// </summary>
    private Transform UnSelectBG;

    /// <summary>
    /// item被选中背景
    /// </summary>
    private Transform SelectBG;

    /// <summary>
    /// Item的ICON
    /// </summary>
    private Image Icon;

    /// <summary>
    /// 装备穿戴标记Icon
    /// </summary>
    private Transform EquipFlag;
    #endregion

    #region Private Variable
    /// <summary>
    /// 价格节点
    /// </summary>
    private Transform PriceNode;

    /// <summary>
    /// 钱币图标
    /// </summary>
    private Transform CoinIcon;

    /// <summary>
    /// 免费图标
    /// </summary>
    private Transform FreeIcon;

    /// <summary>
    /// 钱币数量
    /// </summary>
    private Text Price;

    /// <summary>
    /// 免费文字
    /// </summary>
    private Text Free;
    #endregion



    /// <summary>
    /// 注册事件
    /// </summary>
    private void Awake()
    {
        EventHandle.RegistEvent<EventHandle.Click>(transform, OnClick);

        // These paths must match the item prefab; a missing child makes Find return null, and the
        // later GetComponent or SetActive call on it throws.
        UnSelectBG = transform.Find("UnSelectBG");
        SelectBG = transform.Find("SelectBG");
        Icon = transform.Find("Icon").GetComponent<Image>();
        EquipFlag = transform.Find("EquipFlag");
        PriceNode = transform.Find("PriceNode");
        CoinIcon = PriceNode.Find("CoinIcon");
        FreeIcon = PriceNode.Find("FreeIcon");
        Price = PriceNode.Find("Price").GetComponent<Text>();
        Free = PriceNode.Find("Free").GetComponent<Text>();
    }

    /// <summary>
    /// Item的点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void OnClick(GameObject obj)
    {
        // Sends the config from the last Refresh, so a reused cell reports the item it currently
        // shows.
        Owner.RefreshDressByItem(Config);
    }

    /// <summary>
    /// 订阅器
    /// </summary>
    /// <param name="config"></param>
    /// <param name="isOwn"></param>
    /// <param name="isEquied"></param>
    public void SetData(DressUpView owner, ItemTemplate config, bool isOwn = false, bool isEquied = false)
    {
        Owner = owner;
        Refresh(config, isOwn, isEquied);
    }

    /// <summary>
    /// 选择被重置
    /// </summary>
    public void Reset()
    {
    }

    /// <summary>
    /// 刷新这项
    /// </summary>
    /// <param name="config"></param>
    /// <param name="isOwn"></param>
    /// <param name="isEquied"></param>
    public void Refresh(ItemTemplate config, bool isOwn, bool isEquied)
    {
        // The equipped state drives three nodes at once: the flag and the selected background show
        // only when equipped, and the plain background only when not.
        EquipFlag.gameObject.SetActive(isEquied);
        UnSelectBG.gameObject.SetActive(!isEquied);
        SelectBG.gameObject.SetActive(isEquied);
        Config = config;
        // The sprite is looked up by name under the UI/Texture resource folder; if none is found,
        // Load returns null and the icon is left without a sprite.
        Icon.sprite = Resources.Load<Sprite>("UI/Texture/" + config.Icon);
        // The price is hidden when the item is equipped or already owned; otherwise BuyType 1
        // shows the coin icon and price, and BuyType 2 shows the free icon and free text.
        if (!isEquied)
        {
            if (isOwn)
            {
                PriceNode.gameObject.SetActive(false);
            }
            else
            {
                PriceNode.gameObject.SetActive(true);
                if (config.BuyType == 1)
                {
                    PriceNode.gameObject.SetActive(true);
                    Price.gameObject.SetActive(true);
                    Free.gameObject.SetActive(false);
                    // For example, a BuyType 1 item with productPrice 300 shows "300" beside the
                    // coin icon.
                    Price.text = config.productPrice.ToString();
                    CoinIcon.gameObject.SetActive(true);
                    FreeIcon.gameObject.SetActive(false);
                }
                else if (config.BuyType == 2)
                {
                    PriceNode.gameObject.SetActive(true);
                    Price.gameObject.SetActive(false);
                    Free.gameObject.SetActive(true);
                    CoinIcon.gameObject.SetActive(false);
                    FreeIcon.gameObject.SetActive(true);

                }
            }
        }
        else
        {
            PriceNode.gameObject.SetActive(false);
        }

        // Reactivates the cell, which undoes an earlier Hide when the view reuses this cell for
        // another list.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The owner calls this on pooled cells beyond the current list length; the cell keeps its old
    /// config until the next Refresh.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
