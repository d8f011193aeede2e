/*
 * Instantiates the Dress/Dress prefab under ModelNode at zero local position and unit scale on
 * Awake, then finds the girl model by a fixed child path and starts its normal_idle animation.
 */
using UnityEngine;

public class DressSceneController : MonoBehaviour
{
    public Transform ModelNode;

    private void Awake()
    {
        var tmpPrefab = Resources.Load<GameObject>("Dress/Dress");
        var tmpObj = GameObject.Instantiate<GameObject>(tmpPrefab);
        tmpObj.transform.SetParent(ModelNode);
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        Transform girlMain = tmpObj.transform.Find("1001/room/middlelayer/story01_00_girl");
        var anim = girlMain.GetComponent<Animator>();
        anim.Play("normal_idle");
    }
}
