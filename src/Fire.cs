/*
 * Each press on this UI element toggles aim and passes the new state to the player.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Fire : MonoBehaviour, IPointerDownHandler
{
    private bool _isAim;

    public void OnPointerDown(PointerEventData eventData)
    {
        _isAim = !_isAim;
        PlayerControl.Instance.SetAim(_isAim);
    }
}
