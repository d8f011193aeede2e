/*
 * Shows a full-screen fade that covers a transition. ShowMask creates the prefab under the UI root
 * and stores the callback. Delay fades in over 0.5 s, runs the callback while the screen is
 * covered, fades out, then destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MaskView : MonoBehaviour
{
    private Image img;
    private UnityEngine.Events.UnityAction callBack;

    public static void ShowMask(UnityEngine.Events.UnityAction call)
    {
       var obj = Instantiate(Resources.Load<Transform>("UI/Prefab/MaskView"),
                MiniFramework.UIManager.UiRoot);
        obj.GetComponent<MaskView>().callBack = call;
    }

    void Start()
    {
       img = GetComponentInChildren<Image>();
       StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        float time = 0.5f;
        while(time >= 0)
        {
            time -= Time.deltaTime;
            // Alpha grows as 1 - time/0.5; with 0.25 s left it is 0.5.
            img.color = new Color(1,1,1,1-time/0.5f);
            yield return null;
        }

        if (callBack != null)
        {
            // Runs once, at full cover, so anything the callback rebuilds happens behind the mask.
            callBack();
        }
        // The fade-out lasts 0.3 s and starts from full alpha.
        time = 0.3f;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            img.color = new Color(1, 1, 1, time / 0.3f);
            yield return null;
        }

        Destroy(gameObject);
    }
}
