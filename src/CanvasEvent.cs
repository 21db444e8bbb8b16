using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Mirrors each frame whether the pointer is over a UI element, so other scripts can check it
/// without querying the event system.
/// </summary>
public class CanvasEvent : MonoBehaviour
{
    public bool onCanvas;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(EventSystem.current.IsPointerOverGameObject())
        {
            onCanvas = true;
        }
        else
        {
            onCanvas = false;
        }
    }

    public void OnMouseClick(PointerEventData eventData)
    {
        
    }
}
