/*
 * Plays a clothes-change sound and particle effect on this mesh for one pending unlocked dress
 * part, at start and whenever the SHOW_DRESS_EFF message arrives with a layer number; the handled
 * part is then removed from UserData's unlock table.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class DressRole : MonoBehaviour
{
    MeshRenderer mr;
    private void Start()
    {
        mr = GetComponent<MeshRenderer>();
        Handle(0);
    }

    private void OnEnable()
    {
        MsgHandle.Instance.Add<int>(Define.Msg.SHOW_DRESS_EFF, Handle);
    }

    private void OnDisable()
    {
        MsgHandle.Instance.Remove<int>(Define.Msg.SHOW_DRESS_EFF, Handle);
    }

    private void Handle(int layer = 0)
    {
        string part = string.Empty;
        float height = 0;
        // Only one part is handled per call, in priority role, then hair, then shoe; hair raises
        // and shoe lowers the effect, by 0.7 on layer 5 and 2.5 otherwise.
        if (UserData.Single.unLockDress.ContainsKey("role"))
        {
            part = "role";
        }
        else if (UserData.Single.unLockDress.ContainsKey("hair"))
        {
            part = "hair";
            height = layer == 5 ? 0.7f : 2.5f;
        }
        else if (UserData.Single.unLockDress.ContainsKey("shoe"))
        {
            part = "shoe";
            height = layer == 5 ? -0.7f : -2.5f;
        }

        if (part != string.Empty)
        {
            Common.PlaySoundEffect("SFX:changeclothes");
            var obj = Utils.PlayEffect("Particles/xiao", mr.bounds.center + Vector3.up * height - Vector3.forward, Vector3.one, 2.8f,transform);

            if (layer!=0)
            {
                Utils.SetLayer(obj.transform,layer);
            }

            UserData.Single.unLockDress.Remove(part);
        }
    }
}
