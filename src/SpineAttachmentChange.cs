/*
 * Replaces the image in Spine skeleton slots with any Texture2D by building a new attachment whose
 * atlas region spans the whole texture and whose page draws with a new Sprites/Default material.
 * The ChangeTexture overloads keep the skeleton and renderer from their first call, destroy any
 * material this component made earlier for the slot, and create a region or mesh attachment
 * copying the current one's geometry. A null texture on a slot replaced earlier restores its
 * setup-pose attachment. m_slotDict, keyed by slot name, holds the created materials, and
 * UpdateRenderQuene keeps their render queue in step with the renderer.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;


/// <summary>
/// 用于更换对象上皮肤才贴图
/// </summary>
public class SpineAttachmentChange : MonoBehaviour
{

    //骨骼动画
    private Skeleton skeleton;
    private MeshRenderer render;
    /// <summary>
    /// Loaded in Start; drawn in place of a null texture on a slot that was never replaced.
    /// </summary>
    private Texture2D TextureNone;
    /// <summary>
    /// Slot name to the material this component created for it; entries are destroyed here when
    /// replaced or restored.
    /// </summary>
    private Dictionary<string, Material> m_slotDict = new Dictionary<string, Material>();

    void Awake()
    {

    }

    void Start()
    {
        Preload();

    }

    void Preload()
    {
        TextureNone = Resources.Load("UI/Cloth/none") as Texture2D;
    }


    /// <summary>
    /// 更换多个插槽里面的图片
    /// </summary>
    public void ChangeTexture(Skeleton sk, MeshRenderer rd, List<string> slotNameList, List<Sprite> spriteList)
    {
        // Set only when still null, so after the first call the skeleton and renderer passed in
        // are ignored for slot lookup and render queue.
        if (skeleton == null)
        {
            skeleton = sk;
        }
        if (render == null)
        {
            render = rd;
        }
        // spriteList is read at the same positions, so it must be at least as long as
        // slotNameList; a null sprite passes a null texture, which restores or clears that slot.
        for (var i = 0; i < slotNameList.Count; i++)
        {
            if (spriteList[i] != null)
            {
                ChangeTexture(sk, rd, slotNameList[i], spriteList[i].texture);
            }
            else
            {
                ChangeTexture(sk, rd, slotNameList[i], null);
            }
        }
    }
    /// <summary>
    /// 更换插槽上的图片
    /// </summary>
    public void ChangeTexture(Skeleton sk, MeshRenderer rd, string slotName, Texture2D texture)
    {
        if (skeleton == null)
        {
            skeleton = sk;
        }
        if (render == null)
        {
            render = rd;
        }
        Slot slot = skeleton.FindSlot(slotName);

        if (slot == null)
        {
            // An unknown slot name changes nothing.
            return;
        }
        if (texture == null)
        {

            // A null texture on a slot not yet replaced falls through and draws the placeholder;
            // if the placeholder failed to load, the create methods return null and the slot keeps
            // its attachment.
            texture = TextureNone;
            Material oldMat = null;
            if (m_slotDict.ContainsKey(slot.Data.Name))
            {
                m_slotDict.TryGetValue(slot.Data.Name, out oldMat);
                Destroy(oldMat);
                m_slotDict.Remove(slot.Data.Name);
                // The slot returns to the attachment defined in the skeleton's setup pose.
                slot.SetAttachmentToSetupPose();
                return;
            }
        }


        Material material = null;

        // The old material is destroyed and its entry removed before the create methods add a new
        // one, because Add throws on a duplicate key.
        if (m_slotDict.ContainsKey(slot.Data.Name))
        {
            Destroy(m_slotDict[slot.Data.Name]);
            m_slotDict.Remove(slot.Data.Name);
        }

        // Slots holding any other attachment type keep their attachment.
        if (slot.Attachment is RegionAttachment)
        {
            material = CreateRegionAttachmentByTexture(slot, texture);
        }
        else if (slot.Attachment is MeshAttachment)
        {
            material = CreateMeshAttachmentByTexture(slot, texture);
        }
    }

    private Material CreateRegionAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null)
        {
            return null;
        }
        var oldRegion = slot.Attachment as RegionAttachment;
        if (oldRegion == null || texture == null)
        {
            return null;
        }
        // The new region copies the old one's size, offset and transform so the image sits in the
        // same place, and SetUVs(0, 1, 1, 0) maps the whole texture onto it.
        var idleAttachment = new RegionAttachment(oldRegion.Name);   
        idleAttachment.RendererObject = CreateRegion(texture);
        idleAttachment.Width = oldRegion.Width;
        idleAttachment.Height = oldRegion.Height;
        idleAttachment.offset = oldRegion.offset;
        idleAttachment.Path = oldRegion.Path;
        idleAttachment.X = oldRegion.X;
        idleAttachment.y = oldRegion.Y;
        idleAttachment.Rotation = oldRegion.Rotation;
        idleAttachment.ScaleX = oldRegion.ScaleX;
        idleAttachment.ScaleY = oldRegion.ScaleY;
        idleAttachment.SetUVs(0, 1, 1, 0);

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        // render must already be set, which the ChangeTexture overloads do; copying its queue
        // keeps the new material drawing in the skeleton's order.
        material.renderQueue = render.material.renderQueue;
        (idleAttachment.RendererObject as AtlasRegion).page.rendererObject = material;

        slot.Attachment = idleAttachment;
        // Add throws on an existing key, which ChangeTexture removes beforehand.
        m_slotDict.Add(slot.Data.Name, material);

        return material;
    }

    private Material CreateMeshAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null)
        {
            return null;
        }
        var oldMesh = slot.Attachment as MeshAttachment;
        if (oldMesh == null || texture == null)
        {
            return null;
        }
        // Bones, triangles, vertices and RegionUVs come from the old mesh; the region is set to
        // the whole texture, unrotated, with U from 0 to 1 and V from 1 to 0, and UpdateUVs turns
        // RegionUVs into final UVs within that range.
        var meshAttachment = new MeshAttachment(oldMesh.Name);
        meshAttachment.RendererObject = CreateRegion(texture);
        meshAttachment.Path = oldMesh.Path;
        meshAttachment.Bones = oldMesh.Bones;
        meshAttachment.Edges = oldMesh.Edges;
        meshAttachment.Triangles = oldMesh.triangles;
        meshAttachment.Vertices = oldMesh.Vertices;
        meshAttachment.WorldVerticesLength = oldMesh.WorldVerticesLength;
        meshAttachment.HullLength = oldMesh.HullLength;
        meshAttachment.RegionRotate = false;
        meshAttachment.RegionU = 0;
        meshAttachment.RegionV = 1;
        meshAttachment.RegionU2 = 1;
        meshAttachment.RegionV2 = 0;
        meshAttachment.RegionUVs = oldMesh.RegionUVs;
        meshAttachment.UpdateUVs();

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        material.renderQueue = render.material.renderQueue;
        (meshAttachment.RendererObject as AtlasRegion).page.rendererObject = material;

        slot.Attachment = meshAttachment;

        m_slotDict.Add(slot.Data.Name, material);
        return material;
    }

    /// <summary>
    /// The region and its page match the texture's size, with no rotation or trimming and clamped
    /// wrapping, so UVs 0 to 1 cover exactly the texture.
    /// </summary>
    private AtlasRegion CreateRegion(Texture2D texture)
    {
        var region = new AtlasRegion();
        region.width = texture.width;
        region.height = texture.height;
        region.originalWidth = texture.width;
        region.originalHeight = texture.height;
        region.rotate = false;
        region.page = new AtlasPage();
        region.page.name = texture.name;
        region.page.width = texture.width;
        region.page.height = texture.height;
        region.page.uWrap = TextureWrap.ClampToEdge;
        region.page.vWrap = TextureWrap.ClampToEdge;
        return region;
    }

    /// <summary>
    /// 动态更新背景渲染层级
    /// </summary>
    public void UpdateRenderQuene(int renderQueue)
    {
        // Both the renderer's own material and every created material get the same queue, so
        // replaced slots keep drawing with the rest of the skeleton.
        GetComponent<MeshRenderer>().material.renderQueue = renderQueue;
        foreach (var pair in m_slotDict)
        {
            pair.Value.renderQueue = renderQueue;
        }

    }
}
