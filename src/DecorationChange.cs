/*
 * Loads decoration sprites for this object's child SpriteRenderers and puts them on each
 * renderer's material, either at once or through an animated reveal. Start subscribes to
 * CHANGE_DECORATION, indexes the children by object name, applies each equipped item and then
 * spreads three items outward on wider screens; InitDecoration and ResetScale read the dictionary,
 * so SetDecorationRenderer must run first. ChangeDecorationBySelect builds a resource path from an
 * item name and index. Items waiting in the unlock set blend over 0.8 seconds from the sprite last
 * shown, tracked in the static oldDic, to the new one, while a particle effect rises over them.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 负责改变装修的脚本
/// </summary>
public class DecorationChange : MonoBehaviour
{
    public float SourceWidth;
    public float SourceHight;

    /// <summary>
    /// Keyed by child GameObject name; ResetScale and InitDecoration look items up here, so a
    /// missing child named sofa, light or table throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, SpriteRenderer> DecorationRendererDic = new Dictionary<string, SpriteRenderer>();

    /// <summary>
    /// The running reveal and the material it animates, kept so a newer reveal can stop it and set
    /// that material to its end value.
    /// </summary>
    Coroutine coroutine;
    Material coroutineMaterial;
    void Start()
    {
        MiniFramework.MsgHandle.Instance.Add<int, string>(Define.Msg.CHANGE_DECORATION, ChangeDecorationBySelect);
        SetDecorationRenderer();
        
        // usedDic is indexed by all seven names, so an equip dictionary lacking any of them
        // throws; an item still in unLockDress here gets the animated reveal.
        InitDecoration();

        ResetScale();
    }

    /// <summary>
    /// On a screen wider than the SourceWidth/SourceHight reference, only sofa, light and table
    /// move out horizontally. Example: reference 0.5 and screen 0.6 give stretch 1.2, so x = 100
    /// becomes 120.
    /// </summary>
    void ResetScale()
    {
        var sourceAspect = SourceWidth / SourceHight;
        var screenAspect = (float)Screen.width / Screen.height;
        var stretch = screenAspect / sourceAspect;

        if (stretch > 1)
        {
            var sofa = DecorationRendererDic["sofa"].transform;
            sofa.localPosition = new Vector3(sofa.localPosition.x * stretch, sofa.localPosition.y, sofa.localPosition.z);

            var light = DecorationRendererDic["light"].transform;
            light.localPosition = new Vector3(light.localPosition.x * stretch, light.localPosition.y, light.localPosition.z);

            var table = DecorationRendererDic["table"].transform;
            table.localPosition = new Vector3(table.localPosition.x * stretch, table.localPosition.y, table.localPosition.z);
        }
    }

    void InitDecoration()
    {
        Dictionary<string, int> usedDic = UserData.Single.GetEquipDressDic();

        string[] nameStr = new string[] { "curtain", "wall", "ground", "sofa", "light", "table", "carpet" };
        foreach (var str in nameStr)
        {
            ChangeDecorationBySelect(usedDic[str], str);
        }
    }


    void SetDecorationRenderer()
    {
        DecorationRendererDic.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            var tem = transform.GetChild(i).GetComponent<SpriteRenderer>();
            // Add throws on two children with the same name, and a child without a SpriteRenderer
            // gives null, which fails on tem.gameObject.
            DecorationRendererDic.Add(tem.gameObject.name, tem);
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance and outlives this one; it holds the path last
    /// shown per item, read as the reveal's source texture and overwritten after each change.
    /// </summary>
    public static Dictionary<string, string> oldDic = new Dictionary<string, string>
        {
            { "carpet",@"decorations/carpet/carpet_01"},
            { "curtain",@"decorations/curtain/curtain_01"},
            { "ground",@"decorations/ground/ground_01"},
            { "light",@"decorations/light/light_01"},
            { "sofa",@"decorations/sofa/sofa_01"},
            { "table",@"decorations/table/table_01"},
            { "wall",@"decorations/wall/wall_01"},
        };

   
    void OnDestroy()
    {
        // Unsubscribing keeps the message system from calling a destroyed component.
        MiniFramework.MsgHandle.Instance.Remove<int, string>(Define.Msg.CHANGE_DECORATION, ChangeDecorationBySelect);
        DecorationRendererDic.Clear();
    }

    public void ChangeDecorationBySelect(int index, string itemNames)
    {
        // Example: index 3 and "sofa" give decorations/sofa/sofa_03; the "_0" is fixed, so index
        // 12 gives sofa_012.
        var path = string.Format("decorations/{0}/{1}_0{2}", itemNames, itemNames, index.ToString());
        Sprite sp = Resources.Load<Sprite>(path);

        if (null != sp)
        {
            if (DecorationRendererDic.ContainsKey(itemNames))
            {
                SpriteRenderer tem = DecorationRendererDic[itemNames];

                // Only items in unLockDress animate, and the entry is removed below, so each
                // unlock animates once.
                if (UserData.Single.unLockDress.ContainsKey(itemNames))
                {
                    // A single coroutine slot, so starting a new reveal stops the one still
                    // running and shows its item whole.
                    if (null != coroutine) { StopCoroutine(coroutine); coroutineMaterial.SetFloat("_Value", 1); }

                    // The blend starts at 0 and Up raises it to 1; the plain branch sets 1 with
                    // only the target texture.
                    tem.material.SetFloat("_Value", 0);
                    var old = Resources.Load<Sprite>(oldDic[tem.name]);
                    tem.material.SetTexture("_SourceTex", old.texture);
                    tem.material.SetTexture("_TargetTex", sp.texture);

                    var size = tem.bounds.size;

                    // The effect starts at the bottom centre of the sprite's bounds, scaled to a
                    // fifth of its width, and Up lifts it by the sprite's height.
                    GameObject go = Utils.PlayEffect("Particles/da", tem.bounds.center - Vector3.up * size.y * 0.5f, Vector3.one * size.x / 5, 3);
                    coroutineMaterial = tem.material;
                    coroutine = StartCoroutine(Up(go.transform, size.y, tem.material));
                    UserData.Single.unLockDress.Remove(itemNames);
                }
                else
                {
                    tem.material.SetFloat("_Value", 1);
                    tem.material.SetTexture("_TargetTex", sp.texture);
                }

                // Recorded so the next reveal of this item starts from this sprite.
                oldDic[tem.name] = path;
            }
        }
        else
            Debug.Log(string.Format("<color=yellow>不能发现图片 路径：[{0}]</color>", path));
    }

    /// <summary>
    /// Over 0.8 seconds _Value follows time/length and the effect rises the same fraction of
    /// height; at 0.4 s both are at one half. The last loop step leaves _Value below 1, so it is
    /// set to 1 afterwards, and clearing coroutine stops a later change from stopping a finished
    /// reveal.
    /// </summary>
    IEnumerator Up(Transform trs, float height, Material material)
    {
		Common.PlaySoundEffect("SFX:changefamily");
        var startVer = trs.localPosition;
        float time = 0;
        float length = 0.8f;
        while (time < length)
        {
            material.SetFloat("_Value", time / length);
            time += Time.deltaTime;

            trs.localPosition = startVer + Vector3.up * (time / length) * height;
            yield return null;
        }
        material.SetFloat("_Value", 1);

        coroutine = null;
    }
}
