/*
 * Loads one shared Constant from the GameConstant text resource as JSON on the first Get call,
 * then keeps returning that same instance.
 */
using UnityEngine;

public class Constant
{
    public int MaxLevelCnt = 0;
    public int MaxBracnLevelId = 0;
    public int BuildLevelID = 0;

    public string serverUrl = string.Empty;

    private static Constant ins = null;
    public static Constant Get()
    {
        if(ins == null)
        {
            ins = JsonUtility.FromJson<Constant>(Resources.Load<TextAsset>("GameConstant").text);
        }

        return ins;
    }
}
