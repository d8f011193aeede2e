/*
 * Declares an empty MonoBehaviour in the editor namespace, with no members.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MiniFramework.Editor
{
    public class EditMap : MonoBehaviour
    {
    }
}
