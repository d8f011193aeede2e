using UnityEngine;
using MiniFramework;
/// <summary>
/// 角色动作基本结构
/// </summary>
public class RoleAction : EntityLogic
{
    /// <summary>
    /// 角色标签，唯一的，前边的用string代替，后边的时间，速度什么的用float
    /// </summary>
    public string k = string.Empty;

    /// <summary>
    /// 延迟的时间
    /// </summary>
    [Display("延迟")]
    public float de;

    /// <summary>
    /// 持续的时间
    /// </summary>
    [Display("持续")]
    public float d;

    /// <summary>
    /// 动画层
    /// </summary>
    public int al;

    /// <summary>
    /// 要播放的音效
    /// </summary>
    [Display("音效")]
    public string au = string.Empty;

    /// <summary>
    /// 动画名称
    /// </summary>
    public string an=string.Empty;

    /// <summary>
    /// 精灵移动速度，如果上有:1,y轴有移动，格式为“1:0”,没有移动格式为:“2”
    /// </summary>
    [Display("速度")]
    public string s=string.Empty;

    /// <summary>
    /// 延后移动
    /// </summary>
    [Display("位延")]
    public float mde;

    /// <summary>
    /// 相机移动
    /// </summary>
    [Display("相机")]
    public string cs=string.Empty;

    /// <summary>
    /// 震动屏幕
    /// </summary>
    [Display("震屏")]
    public bool sh;

    /// <summary>
    /// 反转角色
    /// </summary>
    [Display("反转")]
    public bool re;

    /// <summary>
    /// A non-empty tip opens a TalkView bound to the role's transform when the action starts.
    /// </summary>
    [Display("提示")]
    public string tip=string.Empty;

    /// <summary>
    /// Applied when d runs out. NONE leaves the role as is, DEFAULT stops all its sounds and hides
    /// it, and PARTICLE sets emission to zero.
    /// </summary>
    public enum DestroyType
    {
        NONE=0,
        DEFAULT=1,
        PARTICLE=2
    }
    [Display("摧毁")]
    public DestroyType dey;
}
