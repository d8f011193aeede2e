// Stand-in for the Spine runtime (spine-csharp, not Spine): skeleton, slots, skins and attachments as plain data,
// only the members the game's dress-up scripts call; nothing is posed or drawn. Some members are fields the real
// runtime keeps internal (RegionAttachment.y and .offset, MeshAttachment.triangles, Skeleton.slots, Slot.data,
// SlotData.name and .index): the scripts use them, so they are public here.
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : List<T> { }

    public enum TextureWrap { ClampToEdge = 0x812F }

    public class AtlasPage
    {
        public string name;
        /// <summary>The page's material.</summary>
        public object rendererObject;
        public int width, height;
        public TextureWrap uWrap, vWrap;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public int index, x, y, width, height, originalWidth, originalHeight;
        public float u, v, u2, v2;
        public bool rotate;
    }

    public abstract class Attachment
    {
        protected Attachment(string name) { Name = name; }
        public string Name { get; private set; }
        /// <summary>A copy sharing the original's arrays (nothing here changes an array in place).</summary>
        internal Attachment Copy() { return (Attachment)MemberwiseClone(); }
    }

    public class RegionAttachment : Attachment
    {
        public float y;
        public float[] offset = new float[8];
        /// <summary>The region's corners on the texture: u, v, u2, v2.</summary>
        internal float[] uvs = new float[4];

        public RegionAttachment(string name) : base(name) { }
        public float X { get; set; }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Width { get; set; }
        public float Height { get; set; }
        public string Path { get; set; }
        /// <summary>The AtlasRegion it shows.</summary>
        public object RendererObject { get; set; }

        public void SetUVs(float u, float v, float u2, float v2) { uvs = new[] { u, v, u2, v2 }; }
    }

    public class VertexAttachment : Attachment
    {
        protected VertexAttachment(string name) : base(name) { }
        public int[] Bones { get; set; }
        public float[] Vertices { get; set; }
        public int WorldVerticesLength { get; set; }
    }

    public class MeshAttachment : VertexAttachment
    {
        public int[] triangles;
        /// <summary>The vertices' texture coordinates, made by UpdateUVs.</summary>
        internal float[] uvs;

        public MeshAttachment(string name) : base(name) { }
        public int[] Triangles { get { return triangles; } set { triangles = value; } }
        public int[] Edges { get; set; }
        public int HullLength { get; set; }
        public string Path { get; set; }
        /// <summary>The AtlasRegion it shows.</summary>
        public object RendererObject { get; set; }
        public float RegionU { get; set; }
        public float RegionV { get; set; }
        public float RegionU2 { get; set; }
        public float RegionV2 { get; set; }
        /// <summary>Kept as data: rotated regions are not mapped by UpdateUVs.</summary>
        public bool RegionRotate { get; set; }
        /// <summary>The vertices' coordinates within the region, 0 to 1.</summary>
        public float[] RegionUVs { get; set; }

        /// <summary>Maps RegionUVs onto the region's part of the texture.</summary>
        public void UpdateUVs()
        {
            uvs = new float[RegionUVs.Length];
            for (int i = 0; i + 1 < uvs.Length; i += 2)
            {
                uvs[i] = RegionU + RegionUVs[i] * (RegionU2 - RegionU);
                uvs[i + 1] = RegionV + RegionUVs[i + 1] * (RegionV2 - RegionV);
            }
        }
    }

    public class SlotData
    {
        public int index;
        public string name;

        public SlotData(int index, string name) { this.index = index; this.name = name; }
        public int Index { get { return index; } }
        public string Name { get { return name; } }
        /// <summary>The attachment the slot shows in the setup pose.</summary>
        public string AttachmentName { get; set; }
    }

    public class Slot
    {
        public SlotData data;
        readonly Skeleton skeleton;

        internal Slot(SlotData data, Skeleton skeleton) { this.data = data; this.skeleton = skeleton; }
        public SlotData Data { get { return data; } }
        public Attachment Attachment { get; set; }

        /// <summary>Shows the attachment the slot data names, from the skeleton's skin or else the default skin.</summary>
        public void SetAttachmentToSetupPose()
        {
            Attachment = data.AttachmentName == null ? null : skeleton.GetAttachment(data.index, data.AttachmentName);
        }
    }

    public class Skin
    {
        public readonly record struct AttachmentKeyTuple(int slotIndex, string name);

        public Skin(string name) { Name = name; }
        public string Name { get; private set; }
        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachments.TryGetValue(new AttachmentKeyTuple(slotIndex, name), out var a);
            return a;
        }

        public void FindNamesForSlot(int slotIndex, List<string> names)
        {
            foreach (var key in Attachments.Keys)
                if (key.slotIndex == slotIndex) names.Add(key.name);
        }
    }

    public class SkeletonData
    {
        internal readonly ExposedList<SlotData> slots = new ExposedList<SlotData>();
        internal readonly List<Skin> skins = new List<Skin>();
        internal Skin defaultSkin;

        public Skin FindSkin(string skinName) { return skins.Find(s => s.Name == skinName); }
    }

    /// <summary>Named only by SkinUtilities.UnshareSkin's signature: no animation is computed.</summary>
    public class AnimationState { }

    public class Skeleton
    {
        public ExposedList<Slot> slots = new ExposedList<Slot>();

        /// <summary>One slot per slot data, each showing its setup attachment.</summary>
        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (var sd in data.slots) slots.Add(new Slot(sd, this));
            SetSlotsToSetupPose();
        }

        public SkeletonData Data { get; private set; }
        /// <summary>Null until a skin is set: the default skin then supplies the attachments.</summary>
        public Skin Skin { get; private set; }

        public Slot FindSlot(string slotName) { return slots.Find(s => s.data.name == slotName); }

        /// <summary>Slots showing an attachment of the old skin take the new skin's attachment under the same key;
        /// with no old skin, each slot takes the new skin's attachment for its setup name. Others stay.</summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null)
            {
                if (Skin != null)
                {
                    foreach (var e in Skin.Attachments)
                    {
                        var slot = slots[e.Key.slotIndex];
                        var a = newSkin.GetAttachment(e.Key.slotIndex, e.Key.name);
                        if (slot.Attachment == e.Value && a != null) slot.Attachment = a;
                    }
                }
                else
                {
                    foreach (var slot in slots)
                    {
                        var a = slot.data.AttachmentName == null ? null : newSkin.GetAttachment(slot.data.index, slot.data.AttachmentName);
                        if (a != null) slot.Attachment = a;
                    }
                }
            }
            Skin = newSkin;
        }

        public void SetSlotsToSetupPose()
        {
            foreach (var slot in slots) slot.SetAttachmentToSetupPose();
        }

        internal Attachment GetAttachment(int slotIndex, string name)
        {
            return Skin?.GetAttachment(slotIndex, name) ?? Data.defaultSkin?.GetAttachment(slotIndex, name);
        }
    }
}
