using UnityEngine;

namespace MiniFramework
{
    /// <summary>
    /// Base of every window that UIManager opens. The prefab UI/Prefab/<TypeName> carries the view
    /// on its root.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        /// <summary>
        /// True: Close destroys the view and the next open loads a fresh copy. False: Close only
        /// hides it and the next open shows and re-inits the same object.
        /// </summary>
        public bool closeIsDestroy = true;

        /// <summary>
        /// Only views with this set are closed by UIManager.CloseAllWindows.
        /// </summary>
        public bool isEscrowOn = true;

        /// <summary>
        /// Called by UIManager on every open, with the window's arguments.
        /// </summary>
        public virtual void Init(params object[] args)
        {
        }

        public virtual void Close()
        {
            if (closeIsDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// A destroyed view leaves UIManager's list, however it was destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            UIManager.RemoveView(this);
        }
    }
}
