using UnityEngine;

/// <summary>
/// The loading overlay of a scene: it covers the screen while the game waits on a load, a sign-in or
/// a purchase. Each scene has its own, starting hidden, so an overlay shown before a scene load is
/// gone in the new scene until that scene shows it.
/// </summary>
public class LoadingController : MonoBehaviour
{
	public GameObject container;

	private static LoadingController _instance;
	public static LoadingController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LoadingController>();
			}
			return _instance;
		}
	}

	public static void display()
	{
		instance.container.SetActive(true);
	}

	public static void hide()
	{
		instance.container.SetActive(false);
	}
}
