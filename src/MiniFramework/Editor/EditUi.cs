/*
 * Declares an empty BaseView subclass in the editor namespace, with no members.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace MiniFramework.Editor
{
    public class EditUi : BaseView
    {
    }
}
