/*
 * Keeps one instance across scene loads. It forwards application pause to UserData and runs scene
 * loads as coroutines on itself. The static LoadScene needs Ins, so an instance must have awoken
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Persistence : MonoBehaviour
{
    public Font font_zh;

    public List<Sprite> img_zh, img_en;

    public static Persistence Ins = null;

    private void Awake()
    {
        // The most recently awoken instance replaces Ins.
        Ins = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationPause(bool pause)
    {
        UserData.Single.OnApplicationPause(pause);
    }

    public static void LoadScene(API.Scene scene, UnityAction action)
    {
        // The coroutine runs on the persistent object so it keeps running while the old scene
        // unloads.
        Ins.StartCoroutine(Ins.Load(scene,action));
    }

    IEnumerator Load(API.Scene scene,UnityAction action)
    {
        // Any scene other than GAMESCENE loads DressScene.
        int index = scene == API.Scene.GAMESCENE ? 0 : 1;
        yield return SceneManager.LoadSceneAsync(index==0?"GameScene":"DressScene");
        // The callback runs only after the asynchronous load completes.
        if(null!=action)
            action();
    }
}
