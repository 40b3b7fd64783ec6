/*
 * A press-and-release button that works inside a scroll view. Pressing disables the nearest
 * ancestor ScrollRect so the drag doesn't scroll. Releasing fires onTouchEvent only if the pointer
 * is still over the button, then turns scrolling back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
	public UnityEvent onTouchEvent;
	private GameObject lastButton = null;
	private bool isInside = false;
	private ScrollRect parentScrollRect = null;
	
	private void Start() {
		var currentParent = transform;
		
		// Walks up the parents to the first ScrollRect, using both the null test and Unity's
		// destroyed-object test. The walk stops once it reaches the root, so the root is never
		// searched.
		while (currentParent != null && currentParent) {
			var scrollRectContainer = currentParent.GetComponent<ScrollRect>();
			if (scrollRectContainer != null && scrollRectContainer) {
				parentScrollRect = scrollRectContainer;
				break;
			}
			
			currentParent = currentParent.parent;
			
			if (currentParent == null || !currentParent || currentParent.parent == null || !currentParent.parent) {
				break;
			}
		}
	}
	
	public void OnPointerDown(PointerEventData eventData) {
		parentScrollRect.enabled = false;
		lastButton = gameObject;
		isInside = true;
	}
	
	public void OnPointerUp(PointerEventData eventData) {
		if (lastButton != null && isInside) {
			if (onTouchEvent != null) {
				onTouchEvent.Invoke();
			}
		}
		
		lastButton = null;
		isInside = false;
		parentScrollRect.enabled = true;
	}
	
	public void OnPointerEnter(PointerEventData eventData) {
		// Enter and exit only change state during a press, tracking whether the release happens
		// inside the button.
		if (lastButton != null) {
			isInside = true;
		}
	}
	
	public void OnPointerExit(PointerEventData eventData) {
		if (lastButton != null) {
			isInside = false;
		}
	}
}
