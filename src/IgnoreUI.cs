/*
 * Sets notUI only while a pointer is held down on this object, and NewOrbitCamera checks it before
 * moving.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IgnoreUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool notUI;

    public void OnPointerDown(PointerEventData data)
    {
        notUI = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        notUI = false;
    }
}
