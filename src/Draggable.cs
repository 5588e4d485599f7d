/*
 * Receives UI drag events and holds a base RectTransform reference.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IDragHandler
{
    public RectTransform baseObject;

    public void OnDrag(PointerEventData eventData)
    {
    }
}
