using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 换装一级菜单Item脚本
/// </summary>
public class DressTypeItem : MonoBehaviour
{

    /// <summary>
    /// 服装类型
    /// </summary>
    [HideInInspector]public string TypeName;

    /// <summary>
    /// 服装Icon
    /// </summary>
    private Image Icon;

    //DressTypeItem的拥有者
    private DressUpView Owner;

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        MiniFramework.EventHandle.RegistEvent<MiniFramework.EventHandle.Click>(transform, OnClick);

        Icon = transform.Find("Image").GetComponent<Image>();

        // Tabs start half transparent; OnSelect turns the picked one fully opaque.
        Reset();
    }


    /// <summary>
    /// 数据订阅者
    /// </summary>
    /// <param name="type"></param>
    /// <param name="icon"></param>
    public void SetData(DressUpView owner, string type, string icon)
    {
        Owner = owner;
        Refresh(type, icon);
    }


    /// <summary>
    /// 刷新方法
    /// </summary>
    /// <param name="type"></param>
    /// <param name="icon"></param>
    public void Refresh(string type, string icon)
    {
        TypeName = type;
        Icon.sprite = Resources.Load<Sprite>("UI/Texture/" + icon);
    }

    /// <summary>
    /// 选中方法
    /// </summary>
    public void OnSelect()
    {
        // Dims every tab, this one too, before lighting this one, so only one stays opaque.
        Owner.ResetTypeItemSelect();
        Icon.color = new Color(1, 1, 1, 1);
        Owner.ScrollReset();
        // Scroll reset is tweened while the list is refilled at once.
        Owner.RefreshItemByType(TypeName);
    }


    /// <summary>
    /// 重置，还原
    /// </summary>
    public void Reset()
    {
        Icon.color = new Color(1, 1, 1, 0.5f);
    }

    private void OnClick(GameObject obj)
    {
        OnSelect();
    }


}
