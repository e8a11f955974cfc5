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
	}
}
