// Stand-in for spine-unity and its AttachmentTools (not Spine): the skeleton components and the attachment helpers
// the game's dress-up scripts call, as plain data; nothing is drawn.
//
// Prefab form of SkeletonRenderer / SkeletonAnimator (the real one reads an exported skeleton, this one a slot list):
//   {"type":"SkeletonAnimator","slotNames":["arml01","armr01","body01","hair","shoel","shoer"]}
// Awake builds the skeleton data from it: slot i is named slotNames[i] and shows in its setup pose the attachment of
// the same name; the "default" skin holds, for each slot, a RegionAttachment named after the slot on a 256x256 pixel
// region (2.56 x 2.56 units) of the one atlas page. The atlas is one AtlasAsset whose only material uses shader
// "Spine/Skeleton"; the MeshRenderer (added if missing) is given that material. The skeleton is not posed: no bones.
// List the component before scripts whose Awake reads the `skeleton` field (the Skeleton and SkeletonDataAsset
// properties build it on first use).
using System;
using System.Collections.Generic;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : UnityEngine.Object
    {
        public Material[] materials;
    }

    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAsset[] atlasAssets;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        const int RegionSize = 256;

        public List<string> slotNames = new List<string>();
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] SkeletonDataAsset skeletonDataAsset;

        public Skeleton Skeleton { get { Initialize(); return skeleton; } }
        public SkeletonDataAsset SkeletonDataAsset { get { Initialize(); return skeletonDataAsset; } }

        public virtual void Awake() { Initialize(); }

        void Initialize()
        {
            if (skeleton != null) return;
            var material = new Material(Shader.Find("Spine/Skeleton")) { name = name + "_Material" };
            var atlas = new AtlasAsset { name = name + "_Atlas", materials = new[] { material } };
            skeletonDataAsset = new SkeletonDataAsset { name = name + "_SkeletonData", atlasAssets = new[] { atlas } };
            var page = material.ToSpineAtlasPage();
            var data = new SkeletonData();
            data.defaultSkin = new Skin("default");
            data.skins.Add(data.defaultSkin);
            for (int i = 0; i < slotNames.Count; i++)
            {
                var slotName = slotNames[i];
                data.slots.Add(new SlotData(i, slotName) { AttachmentName = slotName });
                var region = new AtlasRegion { page = page, width = RegionSize, height = RegionSize, originalWidth = RegionSize, originalHeight = RegionSize, u2 = 1, v2 = 1 };
                var attachment = new RegionAttachment(slotName) { Path = slotName, RendererObject = region, Width = RegionSize * 0.01f, Height = RegionSize * 0.01f };
                attachment.SetUVs(region.u, region.v, region.u2, region.v2);
                data.defaultSkin.SetAttachment(i, slotName, attachment);
            }
            skeleton = new Skeleton(data);
            GetComponent<MeshRenderer>().sharedMaterial = material;
        }
    }

    public class SkeletonAnimator : SkeletonRenderer
    {
        /// <summary>In Unity this poses the skeleton from the Animator; nothing is posed here.</summary>
        public void Update() { }
    }

    public static class SkeletonExtensions
    {
        /// <summary>The material of the atlas page the attachment's region lies on.</summary>
        public static Material GetMaterial(this Attachment a)
        {
            return a.GetRegion()?.page?.rendererObject as Material;
        }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AtlasUtilities
    {
        /// <summary>A page drawn with this material, sized as its main texture.</summary>
        public static AtlasPage ToSpineAtlasPage(this Material m)
        {
            var page = new AtlasPage { name = m.name, rendererObject = m };
            var t = m.mainTexture;
            if (t != null) { page.width = t.width; page.height = t.height; }
            return page;
        }
    }

    public static class AttachmentRegionExtensions
    {
        public static AtlasRegion GetRegion(this Attachment attachment)
        {
            return ((attachment as RegionAttachment)?.RendererObject ?? (attachment as MeshAttachment)?.RendererObject) as AtlasRegion;
        }
    }

    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment; a mesh copy shares the original's arrays, linked or not.</summary>
        public static Attachment GetClone(this Attachment o, bool cloneMeshesAsLinked) { return o.Copy(); }

        /// <summary>A copy moved onto another atlas region. Unless useOriginalRegionSize, a region attachment takes the
        /// new region's size (pixels times scale); a mesh keeps its shape and maps its UVs into the region.</summary>
        public static Attachment GetRemappedClone(this Attachment o, AtlasRegion atlasRegion, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false, float scale = 0.01f)
        {
            var copy = o.Copy();
            if (copy is RegionAttachment r)
            {
                r.RendererObject = atlasRegion;
                r.SetUVs(atlasRegion.u, atlasRegion.v, atlasRegion.u2, atlasRegion.v2);
                if (!useOriginalRegionSize)
                {
                    r.Width = atlasRegion.width * scale;
                    r.Height = atlasRegion.height * scale;
                }
            }
            else if (copy is MeshAttachment m)
            {
                m.RendererObject = atlasRegion;
                m.RegionU = atlasRegion.u;
                m.RegionV = atlasRegion.v;
                m.RegionU2 = atlasRegion.u2;
                m.RegionV2 = atlasRegion.v2;
                m.RegionRotate = atlasRegion.rotate;
                m.UpdateUVs();
            }
            return copy;
        }
    }

    public static class SkinUtilities
    {
        /// <summary>Gives the skeleton a skin of its own and puts it on: the default skin's attachments (if asked) and
        /// then the current skin's, each copied if unshareAttachments. The state is not used: nothing is animated.</summary>
        public static Skin UnshareSkin(this Skeleton skeleton, bool includeDefaultSkin, bool unshareAttachments, AnimationState state = null)
        {
            var clone = new Skin("cloned skin");
            foreach (var skin in new[] { includeDefaultSkin ? skeleton.Data.defaultSkin : null, skeleton.Skin })
                if (skin != null)
                    foreach (var e in skin.Attachments)
                        clone.Attachments[e.Key] = unshareAttachments ? e.Value.Copy() : e.Value;
            skeleton.SetSkin(clone);
            return clone;
        }

        public static void SetAttachment(this Skin skin, int slotIndex, string keyName, Attachment attachment)
        {
            skin.Attachments[new Skin.AttachmentKeyTuple(slotIndex, keyName)] = attachment;
        }
    }
}
