/*
 * Renders entities into UI RawImages. For each image it clones the "Map/Render" prefab with its
 * own camera and gives it a temporary render texture. GetInstance creates the holder object on
 * first use. Clones are spaced 1000 units apart along x, and Clear frees every texture and starts
 * the spacing over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniFramework.Editor
{
    public class RenderManager : MonoBehaviour
    {
        private static RenderManager _instance;
        private Transform renderPrefab;
        private int posIndex = 0;
        private Vector3 detlaVec = new Vector3(1000, 0, 0);

        /// <summary>
        /// Creates a holder object at (100,100,0) on first call; its Awake also loads the prefab.
        /// </summary>
        public static RenderManager GetInstance()
        {
            if (_instance == null)
            {
                var go = new GameObject();
                go.transform.position = new Vector3(100, 100, 0);
                go.name = "RenderTexManager";
                _instance = go.AddComponent<RenderManager>();
            }
            return _instance;
        }

        protected void Awake()
        {
            _instance = this;
            renderPrefab = Resources.Load<Transform>("Map/Render");
        }


        public Transform AddEntityToRender(RawImage image)
        {
            Transform trs = CreateRender();
            // The texture is twice the image's size, so a 100 by 50 image gets a 200 by 100
            // texture with a 16-bit depth buffer.
            RenderTexture rt = RenderTexture.GetTemporary((int)image.rectTransform.sizeDelta.x * 2, (int)image.rectTransform.sizeDelta.y * 2, 16, RenderTextureFormat.ARGB32);
            Camera cm = trs.GetComponentInChildren<Camera>();
            cm.targetTexture = rt;
            cm.orthographicSize = 4;
            image.texture = rt;
            // Returns the clone's child "point", where the caller places what is rendered.
            return trs.Find("point");
        }

        private Transform CreateRender()
        {
            var obj = Instantiate(renderPrefab);
            obj.parent = transform;
            // The nth clone sits at n times 1000 on x, so the clones stay apart. The name is taken
            // after the increment, so the first clone is named "1".
            obj.localPosition = detlaVec * (posIndex++);
            obj.localScale = Vector3.one;
            obj.name = posIndex.ToString();
            return obj;
        }

        public void Clear()
        {
            // Each child's temporary texture is released before the children are removed.
            for (int i = 0; i < transform.childCount; i++)
                RenderTexture.ReleaseTemporary(transform.GetChild(i).GetComponentInChildren<Camera>().targetTexture);
            Utils.RemoveAllChildren(transform);
            posIndex = 0;
        }
    }
}
