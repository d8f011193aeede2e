/*
 * Independent static helpers for Unity transforms, UI images, animators, effects and files. The
 * only state they share is the counter behind InsId. None of them keep references to the objects
 * they are given.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

    public class Utils
    {
        public static void RemoveAllChildren(Transform trs)
        {
            for (int i = trs.childCount - 1; i >= 0; i--)
            {
                // Object.Destroy takes effect at the end of the frame, so childCount still counts
                // these children right after this returns.
                Object.Destroy(trs.GetChild(i).gameObject);
            }
        }

        public static Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
        {
            // This is the signed distance along the normalized direction. Example: point (0,5,0),
            // direct (0,-2,0), normal (0,1,0) and planePoint origin give d = -5 / -1 = 5 and a hit
            // at (0,0,0). A direction parallel to the plane makes the divisor zero, so the
            // components come out infinite or NaN.
            float d = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);

            return d * direct.normalized + point;
        }

        public static void SetLayer(Transform trs, int layer)
        {
            // The recursion covers the whole subtree, inactive children included.
            trs.gameObject.layer = layer;

            for (int i = 0; i < trs.childCount; i++)
            {
                SetLayer(trs.GetChild(i), layer);
            }
        }

        /// <summary>
        /// Returns the length of the first non-null clip in the controller, which is not
        /// necessarily the state that is playing. It returns 0 for a missing animator or
        /// controller, or when there are no clips.
        /// </summary>
        public static float GetClipLength(Animator animator)
        {
            if (null == animator
                || null == animator.runtimeAnimatorController)
            {
                return 0.0f;
            }

            RuntimeAnimatorController ac = animator.runtimeAnimatorController;

            AnimationClip[] clips = ac.animationClips;

            if (null == clips || clips.Length <= 0)
            {
                return 0f;
            }

            AnimationClip clip;
            for (int i = 0, c = clips.Length; i < c; ++i)
            {
                clip = ac.animationClips[i];
                if (null != clip)
                {
                    return clip.length;
                }
            }
            return 0f;
        }

        private static int insId = 0;
        /// <summary>
        /// Each read returns the next value, starting at 1. The setter only raises the counter:
        /// after setting 10 the next read is 11, and setting 5 afterwards changes nothing.
        /// </summary>
        public static int InsId
        {
            get
            {
                return ++insId;
            }
            set
            {
                if (value > insId)
                    insId = value;
            }
        }

        /// <summary>
        /// Greys the images on trs (and under it when isChildren), or gives them back their white
        /// tint.
        /// </summary>
        public static void SetUIGrey(Transform trs, bool isGrey, bool isChildren = false)
        {
            // With isChildren, trs's own images and inactive descendants are included.
            Image[] imgs = isChildren ? trs.GetComponentsInChildren<Image>(true) : trs.GetComponents<Image>();
            for (int i = 0; i < imgs.Length; i++)
            {
                // Any earlier tint other than white is lost when the image is ungreyed.
                imgs[i].color = isGrey ? Color.gray : Color.white;
            }
        }

        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public static double GetCurrTimeStamp()
        {
            // The fractional part is kept, so milliseconds appear after the decimal point.
            return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        }

        public static Sprite GetSprite(string name)
        {
            return UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, name);
        }

        /// <summary>
        /// Instantiates the Resources prefab at the world position pos with the local scale, and
        /// destroys it after duration seconds.
        /// </summary>
        public static GameObject PlayEffect(string path, Vector3 pos, Vector3 scale, float duration, Transform parent = null)
        {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>(path), parent);
            // The position is in world space, while the scale is local, relative to parent.
            go.transform.position = pos;
            go.transform.localScale = scale;
            go.AddComponent<Widget.Effect>().duration = duration;
            return go;
        }

        /// <summary>
        /// The MD5 of a file, in lower-case hex.
        /// </summary>
        public static string md5file(string file)
        {
            // The file is opened read-only and closed by the using blocks even if hashing throws.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            using (MD5 md5 = MD5.Create())
            {
                byte[] retVal = md5.ComputeHash(fs);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // The "x2" format gives two lower-case digits per byte, 32 characters for the
                    // 16-byte hash.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
