/*
 * Draws a loading bar: SetVaule sets the percent text, the fill and the position of a marker that
 * follows the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResLoadView : MiniFramework.BaseView
{
    private Image progressImg;
    private UnityEngine.Events.UnityAction callBack;
    private RectTransform women;
    private float width;
    private Text tex;

    void Awake()
    {
        isEscrowOn = false;
        tex = transform.Find("Tex").GetComponent<Text>();
        progressImg = transform.Find("Progress").GetComponent<Image>();
        width = progressImg.preferredWidth;
        // The bar's preferred width is scaled by the screen's width-to-height ratio divided by a
        // fixed constant.
        width *= Screen.width*1f / Screen.height / 0.55979455f;
        women = transform.Find("Progress/Women").GetComponent<RectTransform>();
    }

    public void SetVaule(float progress)
    {
        if (progressImg)
        {
            // The percent is rounded up, so 0.421 shows as "43%".
            tex.text = string.Format("{0}%", Mathf.Ceil(progress*100));
            progressImg.fillAmount = progress;
            // The marker runs from -width/2 at 0 to +width/2 at 1, and sits at the centre at 0.5.
            women.anchoredPosition = Vector3.right * width * (progressImg.fillAmount - 0.5f);
        }
    }
}
