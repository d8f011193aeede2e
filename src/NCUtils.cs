/*
 * Forwards a share request to WJUtils.SharePhoto, reordering the arguments to image, text, url.
 */
using UnityEngine;

public class NCUtils : MonoBehaviour
{
    public static void ShareMore(string text = null, string url = null, string imagePath = null)
    {
        WJUtils.SharePhoto(imagePath, text, url);
    }
}
