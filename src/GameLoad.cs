using MiniFramework;
using UnityEngine;

public class GameLoad : MonoBehaviour
{
    public bool isEdit = false;

    /// <summary>
    /// Copies the inspector flag into a static field, so it applies to every map load that follows,
    /// then starts the game.
    /// </summary>
    void Start()
    {
        ActionMap.isEdit = this.isEdit;
        API.StartGame();
    }
}
