using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Invokes onClick when the object is clicked, only while interactable.
/// </summary>
public class PointerClick : MonoBehaviour, IPointerClickHandler
{
    public bool interactable = true;
    public UnityEvent onClick = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable) onClick.Invoke();
    }
}
