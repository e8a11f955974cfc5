/*
 * Turns a press and release shorter than 0.3 seconds on the plate's collider into a plateClicked
 * event; presses are only timed during car selection with a subscriber.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateCollider : MonoBehaviour
{
    public delegate void plateClickedDelegate ();
    public static event plateClickedDelegate plateClicked;
    
    private float clickStartedTime;
    
    private void OnMouseDown () {
        if (MenuController.menuState == MenuState.CARSELECT && plateClicked != null)
        {
            clickStartedTime = Time.time;
        }
    }
    
    private void OnMouseUp () {
        if ((Time.time - clickStartedTime) < 0.3f && plateClicked != null)
        {
            plateClicked();
        }
    }
}
