using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer look-ups for the geography click-to-classify scenes: the UI element and the 2D
/// category area under the pointer.
/// </summary>
public class CGeoRayClassifyMethod
{
    /// <summary>
    /// The nearest UI element under the pointer that belongs to the given canvas, or null.
    /// </summary>
    public GameObject GetOverUI(GameObject canvas)
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        foreach (RaycastResult result in results)
        {
            if (result.gameObject.transform.IsChildOf(canvas.transform))
            {
                return result.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The name of the 2D collider under the pointer as seen through the named camera, or null;
    /// the classify table compares its category names with it.
    /// </summary>
    public string GetCollider2D(string cameraName)
    {
        Camera camera = GameObject.Find(cameraName).GetComponent<Camera>();
        Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
        foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
        {
            if (collider.OverlapPoint(point))
            {
                return collider.gameObject.name;
            }
        }
        return null;
    }
}
