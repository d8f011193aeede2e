/*
 * Declares an empty MonoBehaviour in the editor namespace, with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MiniFramework.Editor
{
    public class EditEntityInfo : MonoBehaviour
    {
    }
}
