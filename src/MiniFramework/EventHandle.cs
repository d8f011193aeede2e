/*
 * Puts small MonoBehaviours that implement Unity EventSystems handler interfaces on a UI object,
 * and forwards each event to one stored callback. RegistEvent reuses a component of the requested
 * type if there is one, or adds one, and then replaces its callback. A second registration of the
 * same event type on the same object overwrites the first rather than adding to it. EventBase
 * types pass only the GameObject, while Event2Base types also pass the PointerEventData. The
 * events arrive only through a scene EventSystem.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MiniFramework
{
	/// <summary>
	/// Event handle.用于处理事件
	/// </summary>
	public static class EventHandle
	{
		#region 事件注册	
		/// <summary>
		/// 注册事件.
		/// </summary>
		/// <param name="trs">Trs.</param>
		/// <param name="callback">Callback.一个GameObject参数的回调</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void RegistEvent<T>(Transform trs, UnityAction<GameObject> callback) where T : EventBase
		{
			// GetComponent<T> matches subclasses too, so an existing derived component is reused.
			EventBase evt = trs.GetComponent<T>();
			if(null == evt)
			{
				evt = trs.gameObject.AddComponent<T>();
			}
			// This is an assignment, not +=, so only the latest callback for this type on this
			// object runs.
			evt.callBack = callback;
		}
		
		/// <summary>
		/// 注册事件.
		/// </summary>
		/// <param name="trs">Trs.</param>
		/// <param name="callback">Callback.双GameObject参数的回调</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void RegistEvent<T>(Transform trs, UnityAction<GameObject,PointerEventData> callback) where T : Event2Base
		{
			Event2Base evt = trs.GetComponent<T>();
			if(null == evt)
			{
				evt = trs.gameObject.AddComponent<T>();
			}
			evt.callBack = callback;
		}
		#endregion

		#region 空回调事件类
		public class EventBase : MonoBehaviour
		{
			public UnityAction<GameObject> callBack;
		}

		public class Click : EventBase, IPointerClickHandler
		{
			public void OnPointerClick(PointerEventData eventData)
			{
				// The EventBase handlers call callBack directly, so it must be set through
				// RegistEvent before the event can fire.
				callBack(gameObject);
			}
		}
		
		public class Up : EventBase, IPointerUpHandler
		{				
			public void OnPointerUp(PointerEventData eventData)
			{
				callBack(gameObject);
			}
		}
		
		public class Down : EventBase, IPointerDownHandler
		{
			public void OnPointerDown(PointerEventData eventData)
			{
				callBack(gameObject);
			}
		}
			
		public class Exit : EventBase, IPointerExitHandler
		{			
			public void OnPointerExit(PointerEventData eventData)
			{
				callBack(gameObject);
			}
		}
		
		public class Submit : EventBase, ISubmitHandler
		{
			public void OnSubmit(BaseEventData eventData)
			{
				callBack(gameObject);
			}
		}
		
		public class Select : EventBase, ISelectHandler
		{
			public void OnSelect(BaseEventData eventData)
			{
				callBack(gameObject);
			}
		}
		
		public class Deselect : EventBase, IDeselectHandler
		{
			public void OnDeselect(BaseEventData eventData)
			{
				callBack(gameObject);
			}
		}
		#endregion

		#region PointerEventData类Event类 
		/// <summary>
		/// Same registration pattern as EventBase, but these callbacks also get the pointer data,
		/// such as position and drag delta.
		/// </summary>
		public class Event2Base : MonoBehaviour
		{
			public UnityAction<GameObject,PointerEventData> callBack;
		}

		public class PointerDown : Event2Base, IPointerDownHandler
		{
			public void OnPointerDown(PointerEventData eventData)
			{
				// A component added without a callback ignores the event.
				if(null != callBack)
				{
					callBack(gameObject,eventData);
				}
			}
		}

		public class PointerUp : Event2Base, IPointerUpHandler
		{
			public void OnPointerUp(PointerEventData eventData)
			{
				if(null != callBack)
				{
					callBack(gameObject,eventData);
				}
			}
		}
		
		public class Drag : Event2Base, IDragHandler
		{
			public void OnDrag(PointerEventData eventData)
			{
				if(null != callBack)
				{
					callBack(gameObject,eventData);
				}
			}
		}

		public class BeginDrag : Event2Base, IBeginDragHandler
		{
			public void OnBeginDrag(PointerEventData eventData)
			{
				if(null != callBack)
				{
					callBack(gameObject,eventData);
				}
			}
		}

		public class EndDrag : Event2Base, IEndDragHandler
		{
			public void OnEndDrag(PointerEventData eventData)
			{
				if(null != callBack)
				{
					callBack(gameObject,eventData);
				}
			}
		}
			
		/// <summary>
		/// Hover responds to pointer enter, and unlike the other Event2Base handlers it calls
		/// callBack without a null check.
		/// </summary>
		public class Hover : Event2Base, IPointerEnterHandler
		{			
			public void OnPointerEnter(PointerEventData eventData)
			{
				// Pointer exit is handled by the separate Exit type, which has the one-argument
				// callback.
				callBack(gameObject,eventData);
			}
		}

		#endregion
	}
}
