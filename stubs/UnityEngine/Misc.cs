// Stand-in for small engine enums (UnityEngine): Space (Transform.Translate/Rotate) and iPhoneGeneration (a device list
// the inspector holds).
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public enum iPhoneGeneration
	{
		Unknown = 0,
		iPhone3GS = 3,
		iPodTouch3Gen = 5,
		iPad1Gen = 7,
		iPhone4 = 8,
		iPodTouch4Gen = 9,
		iPad2Gen = 10,
		iPhone4S = 11
	}
}
