using UnityEngine;

public class Road : MonoBehaviour
{
    /// <summary>
    /// Empty constructor and callbacks; the script has no behaviour of its own.
    /// </summary>
    public Road() {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
    
    // Use this for initialization
    void Start ()
    {
    }
}
