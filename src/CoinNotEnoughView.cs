using MiniFramework;
using UnityEngine;

/// <summary>
/// Tip from the dress-up shop when an item costs more coins than the player has: its message is
/// in the prefab, Close shuts it.
/// </summary>
public class CoinNotEnoughView : BaseView
{
    private void Awake()
    {
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Close"), OnClose);
    }

    private void OnClose(GameObject go)
    {
        Close();
    }
}
