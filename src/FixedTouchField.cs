using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch area that reports the pointer's movement per drag event in screen pixels, and zero when
/// not pressed.
/// </summary>
public class FixedTouchField : MonoBehaviour,
	IPointerDownHandler,
	IPointerUpHandler,
	IDragHandler
{
	[HideInInspector] public Vector2 TouchDist;
	[HideInInspector] public bool Pressed;
	Vector2 lastPos;
	bool dragged;

	void Update()
	{
		if (!Pressed || !dragged)
			TouchDist = new Vector2(0, 0);
		dragged = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Pressed = true;
		lastPos = eventData.position;
		TouchDist = new Vector2(0, 0);
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Delta from the last event, not from where the press began; it lasts one frame, so a finger
		// held still reports zero.
		TouchDist = eventData.position - lastPos;
		lastPos = eventData.position;
		dragged = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Pressed = false;
		TouchDist = new Vector2(0, 0);
	}
}
