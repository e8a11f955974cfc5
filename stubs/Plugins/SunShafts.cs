// Stand-in for the SunShafts camera image effect: a component the game only switches on and off (nothing is drawn).
using UnityEngine;

public class SunShafts : MonoBehaviour
{
}
