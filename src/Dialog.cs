/*
 * Builds two pop-ups from Resources prefabs parented under UIManager.UiRoot: a confirm box whose
 * buttons run the given callbacks and then destroy it, and a message that floats upward and
 * destroys itself. Each static Create instantiates the prefab, adds the component and stores its
 * values in fields. Start reads those fields, and Unity runs it after Create has returned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MiniFramework;
using DG.Tweening;

public class DialogBox : MonoBehaviour
{
    UnityAction onOk;
    UnityAction onCancle;
    string message = string.Empty;

    /// <summary>
    /// Either callback may be null. The message goes into the prefab's child named "Text".
    /// </summary>
    public static void Create(string message, UnityAction onOk = null, UnityAction onCancle = null)
    {
        Transform instance = GameObject.Instantiate(Resources.Load<Transform>("UI/Prefab/DialogBox"), UIManager.UiRoot);

        DialogBox db = instance.gameObject.AddComponent<DialogBox>();
        db.onOk = onOk;
        db.onCancle = onCancle;
        db.message = message;
    }

    void Start()
    {
        transform.Find("Text").GetComponent<Text>().text = message;

        // A button is shown only for a callback that was given. With neither callback, the ok
        // button is shown and only closes the box.
        if(onOk != null || onCancle == null)
        {
            Transform ok = transform.Find("btns/sure");
            ok.gameObject.SetActive(true);
            EventHandle.RegistEvent<EventHandle.Click>(ok, (GameObject g) =>
            {
                if(onOk != null) onOk();
                // The box is destroyed after the callback returns, so a callback that opens
                // another dialog does not lose it.
                Destroy(gameObject);
            });
        }
        if(onCancle != null)
        {
            Transform cancel = transform.Find("btns/cancel");
            cancel.gameObject.SetActive(true);
            EventHandle.RegistEvent<EventHandle.Click>(cancel, (GameObject g) =>
            {
                onCancle();
                Destroy(gameObject);
            });
        }
    }
}

public class MessageBox : MonoBehaviour
{
    string message = string.Empty;

    public static void Create(string message)
    {
        Transform instance = GameObject.Instantiate(Resources.Load<Transform>("UI/Prefab/MessageBox"), UIManager.UiRoot);

        MessageBox mb = instance.gameObject.AddComponent<MessageBox>();
        mb.message = message;
    }

    void Start()
    {
        transform.Find("Text").GetComponent<Text>().text = message;
        // The text rises 200 units in local space over 1.5 seconds before the object is removed.
        transform.DOLocalMoveY(transform.localPosition.y + 200f, 1.5f).OnComplete(() => {
            Destroy(gameObject);
        });
    }
}
