/*
 * Swaps the textures drawn on a Spine skeleton's slots at runtime. On Awake it listens for a
 * change-skin message and applies the user's equipped cloth, hair and shoe indices. Each index is
 * turned into a Resources path per slot, and the loaded texture goes to ChangeTexture.
 * ChangeTexture edits a private copy of the skin: it replaces the slot's first attachment with a
 * clone remapped onto a new region, and records that region's material and the attachment key per
 * slot. ChangeSkin uses those records to carry swapped attachments into another skin, and a null
 * texture undoes a recorded swap.
 */
using MiniFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

/// <summary>
/// 皮肤换装
/// </summary>
public class SpineAttachmentChange2 : MonoBehaviour
{
    /// <summary>
    /// Taken from this GameObject in Awake; ChangeSkin fills it only when it is still null.
    /// </summary>
    SkeletonAnimator skeleton;
    MeshRenderer render;

    //其它插槽id
    static string[] cloaths = new string[] { "arml01", "armr01", "body01", "body02", "body03", "body04" };
    /// <summary>
    /// Slot names are tested against cloth, then hair, then shoe names, so a slot takes the id of
    /// the first list that contains it.
    /// </summary>
    static string[] hairs = new string[] { "hair" };
    static string[] shoes = new string[] { "shoel", "shoer" };
    /// <summary>
    /// Points at whichever instance ran Awake most recently.
    /// </summary>
    public static SpineAttachmentChange2 ins = null;

    void Awake()
    {
        ins = this;
        skeleton = GetComponent<SkeletonAnimator>();
        UserData ud = UserData.Single;

        // Registers for later change-skin messages; OnDestroy removes the same handler with the
        // same three int type arguments.
        MsgHandle.Instance.Add<int, int, int>(Define.Msg.CHANGE_SKIN, ChangeAttachmentSlot);
        // Applies the stored equipment at once, before Start has run Preload.
        ChangeAttachmentSlot(ud.GetEquipDressIndex(UserData.DressType.cloth), ud.GetEquipDressIndex(UserData.DressType.hair), ud.GetEquipDressIndex(UserData.DressType.shoes));
    }
    private void OnDestroy()
    {
        MsgHandle.Instance.Remove<int, int, int>(Define.Msg.CHANGE_SKIN, ChangeAttachmentSlot);
    }

    void Start()
    {
        Preload();
    }

    Texture2D TextureNone;
    void Preload()
    {
        // ChangeTexture uses this as the placeholder when it receives a null texture for a slot
        // with no recorded swap.
        TextureNone = Resources.Load("UI/Cloth/none") as Texture2D;
    }

    /// <summary>
    /// 改变插槽
    /// </summary>
    /// <param name="clothId"></param>
    /// <param name="hairId"></param>
    /// <param name="shoeId"></param>
    public void ChangeAttachmentSlot(int clothId = -1, int hairId = -1, int shoeId = -1)
    {
        // An id of -1, the default, leaves that category unchanged; tempid is reset for every slot
        // so one slot's id never leaks to the next.
        int tempid = -1;

        var list = skeleton.skeleton.slots;
        list.ForEach(S =>
        {
            tempid = -1;
            if (clothId > -1 && cloaths.Contains(S.data.name)) tempid = clothId;
            else if (hairId > -1 && hairs.Contains(S.data.name)) tempid = hairId;
            else if (shoeId > -1 && shoes.Contains(S.data.name)) tempid = shoeId;

            if (tempid > -1)
            {
                string path;
                // Ids below 10 get a leading zero: slot body01 with id 3 gives
                // clothes/body01/cloth03_body01, and id 12 gives clothes/body01/cloth12_body01.
                if (tempid >= 10) path = string.Format("clothes/{0}/cloth{1}_{2}", S.data.name, tempid, S.data.name);
                else path = string.Format("clothes/{0}/cloth0{1}_{2}", S.data.name, tempid, S.data.name);


                Texture2D texture = Resources.Load<Texture2D>(path);
                // A missing texture is only logged, so the other slots still change.
                if (texture != null)
                {
                    ChangeTexture(S.data.name, texture);
                }
                else
                {
                    Debug.Log(string.Format("<color=yellow>不能发现图片 路径：[{0}]</color>", path));
                }
            }
        });

        // Updates the animator once, after all slots have been processed.
        skeleton.Update();
    }

    public void ChangeTexture(List<string> slotNameList, List<Sprite> spriteList)
    {
        // Names and sprites are paired by index, so spriteList needs at least as many entries as
        // slotNameList; a null sprite reverts that slot.
        for (int i = 0; i < slotNameList.Count; i++)
        {
            if (spriteList[i] != null) ChangeTexture(slotNameList[i], spriteList[i].texture);
            else ChangeTexture(slotNameList[i], null);
        }
    }

    /// <summary>
    /// 换皮肤
    /// </summary>
    /// <param name="sk"></param>
    /// <param name="skinName">皮肤名字</param>
    /// <param name="keepChanged">是否保存换装结果</param>
    /// <param name="cloneMeshesAsLinked">是否共享Mesh</param>
    public void ChangeSkin(SkeletonAnimator sk, string skinName, bool keepChanged = true, bool cloneMeshesAsLinked = true)
    {
        // Uses the passed animator only when Awake found none.
        if (skeleton == null)
        {
            skeleton = sk;
        }

        Skin currentSkin = skeleton.Skeleton.Skin;
        Skin newSkin = skeleton.Skeleton.Data.FindSkin(skinName);

        if (keepChanged)
        {
            var currentAttachments = currentSkin.Attachments;
            var newAttachments = newSkin.Attachments;

            foreach (var attachmentEntry in currentAttachments)
            {
                // Only attachments recorded by ChangeTexture are cloned into the new skin, under
                // the same slot index and name key.
                if (m_AttachmentDict.ContainsKey(attachmentEntry.Key))
                {
                    newAttachments[attachmentEntry.Key] = attachmentEntry.Value.GetClone(cloneMeshesAsLinked);
                }
            }

        }
        skeleton.Skeleton.SetSkin(newSkin);
        skeleton.Skeleton.SetSlotsToSetupPose();
    }

    /// <summary>
    /// The skin copy that ChangeTexture edits; it is remade whenever the skeleton's current skin is
    /// a different object, as after ChangeSkin.
    /// </summary>
    Skin customSkin;
    Material sourceMaterial;
    /// <summary>
    /// Per slot name, the material created for its swapped attachment, kept so it can be destroyed
    /// on the next swap or revert.
    /// </summary>
    Dictionary<string, Material> m_slotDict = new Dictionary<string, Material>();
    Dictionary<Skin.AttachmentKeyTuple, string> m_AttachmentDict = new Dictionary<Skin.AttachmentKeyTuple, string>();    // 插槽与附件Key索引

    public void ChangeTexture(string slotName, Texture2D texture)
    {
        if (sourceMaterial == null)
        {
            // The first material of the first atlas asset serves as the template for every new
            // region's material.
            sourceMaterial = skeleton.SkeletonDataAsset.atlasAssets[0].materials.First();
        }

        var skeletonSkin = skeleton.Skeleton.Skin;

        // Reuses customSkin while the skeleton still shows it; otherwise unshares a fresh copy.
        if (customSkin == null || customSkin != skeletonSkin)
        {
            customSkin = skeleton.skeleton.UnshareSkin(true, true, null);
        }

        var slot = skeleton.skeleton.FindSlot(slotName);
        if (slot == null) return;

        // With no texture, a slot that has a recorded swap is reverted: its material is destroyed,
        // its records and custom attachment are removed, and the slot is reset. A slot with no
        // record falls through and gets the placeholder texture.
        if (texture == null)
        {//没有传换装图片 

            texture = TextureNone;

            Material material = null;
            if (m_slotDict.ContainsKey(slot.Data.Name))
            {
                m_slotDict.TryGetValue(slot.Data.Name, out material);
                Destroy(material);
                m_slotDict.Remove(slot.Data.Name);
                // Finds the attachment record that was stored together with the material at the
                // end of this method.
                var key = m_AttachmentDict.First(e => e.Value == slot.Data.Name).Key;
                m_AttachmentDict.Remove(key);
                customSkin.Attachments.Remove(key);
                slot.SetAttachmentToSetupPose();
                return;

            }

        }

        List<string> attachmentList = new List<string>();
        customSkin.FindNamesForSlot(slot.Data.Index, attachmentList);
        // Only the first attachment name found for the slot in the custom skin is replaced.
        if (attachmentList.Count == 0 || attachmentList[0] == null)
        {
            Debug.LogWarning("Not attachment found for slot: " + slotName);
            return;
        }

        var attachmentName = attachmentList[0];
        var oldAttachment = customSkin.GetAttachment(slot.Data.Index, attachmentName);

        var newRegion = CreateRegion(texture, sourceMaterial);

        // An old region 32 pixels wide gives true and one 16 wide gives false; the flag is passed
        // as the second boolean to GetRemappedClone.
        bool hasOutline = oldAttachment.GetRegion().width > 16;
        var newAttachment = oldAttachment.GetRemappedClone(newRegion, true, hasOutline, 0.01f);

        if (string.IsNullOrEmpty(attachmentName))
        {
            attachmentName = slotName + "_a_1";
        }

        customSkin.SetAttachment(slot.Data.index, attachmentName, newAttachment);

        // Resetting to setup pose makes the slots pick up the replaced attachment from the custom
        // skin.
        skeleton.skeleton.SetSlotsToSetupPose();

        // The stored material is destroyed when the slot is swapped again or cleared, and the key
        // lets ChangeSkin carry this attachment over.
        if (m_slotDict.ContainsKey(slot.Data.Name)) Destroy(m_slotDict[slot.Data.Name]);
        m_slotDict[slot.Data.Name] = newAttachment.GetMaterial();
        m_AttachmentDict[new Skin.AttachmentKeyTuple(slot.Data.Index, attachmentName)] = slot.Data.Name;
    }

    /// <summary>
    /// Builds a region covering the whole texture at its own size; u,v of 0,1 and u2,v2 of 1,0 run
    /// V from top to bottom. The material copies the template's shader, properties and keywords,
    /// falls back to the Spine/Sprites/Unlit shader when there is no template, and takes the
    /// texture as its main texture before being wrapped in an atlas page.
    /// </summary>
    private AtlasRegion CreateRegion(Texture2D texture, Material sourceMaterial, float scale = 0.01f)
    {

        //创建AtlasRegion
        AtlasRegion atlasRegion = new AtlasRegion
        {
            width = texture.width,
            height = texture.height,
            index = -1,//不相干
            originalWidth = texture.width,
            originalHeight = texture.height,
            rotate = false,
            u = 0,
            v = 1,
            u2 = 1,
            v2 = 0,
            x = 0,
            y = 0
        };

        Material material;

        if (sourceMaterial != null)
        {
            material = new Material(sourceMaterial.shader);
            material.CopyPropertiesFromMaterial(sourceMaterial);
            material.shaderKeywords = sourceMaterial.shaderKeywords;
        }
        else
        {
            //加载Shader
            material = new Material(Shader.Find("Spine/Sprites/Unlit"));
        }

        material.name = texture.name + material.shader.name;
        material.mainTexture = texture;

        //创建AtlasPage
        AtlasPage atlasPage = material.ToSpineAtlasPage();
        atlasRegion.page = atlasPage;

        return atlasRegion;
    }


    /// <summary>
    /// Gives where value lies between a and b: a=2, b=6, value=3 gives 0.25; when a equals b the
    /// float division yields infinity or NaN.
    /// </summary>
    static float InverseLerp(float a, float b, float value)
    {
        return (value - a) / (b - a);
    }
}
