using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On a horizontal slider: touchedH is true while the slider is held.
/// </summary>
public class SpriteTouchPanelH : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool touchedH;

    public void OnPointerDown(PointerEventData data)
    {
        touchedH = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        touchedH = false;
    }
}
