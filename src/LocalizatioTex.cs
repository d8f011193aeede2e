using UnityEngine.UI;

public static class LocalizatioTex
{
    /// <summary>
    /// Sets the text, in the Chinese font when the language is Chinese.
    /// </summary>
    public static void SetTex(Text text, string value)
    {
        if ((Define.Nationa == "chinese" || Define.Nationa == "chinesesimplified" || Define.Nationa == "chinesetraditional")
            && Persistence.Ins != null && Persistence.Ins.font_zh != null)
        {
            text.font = Persistence.Ins.font_zh;
        }
        text.text = value;
    }
}
