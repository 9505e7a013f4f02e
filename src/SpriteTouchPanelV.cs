using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// On a vertical slider: touchedV is true while the slider is held, and rodGoingDown while it is held
/// below zero.
/// </summary>
public class SpriteTouchPanelV : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool touchedV;

    public bool rodGoingDown
    {
        get { return touchedV && GetComponent<Slider>().value < 0; }
    }

    public void OnPointerDown(PointerEventData data)
    {
        touchedV = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        touchedV = false;
    }
}
