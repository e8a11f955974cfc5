/*
 * A garage item holding a color, reporting its kind as "color".
 */
using UnityEngine;

[System.Serializable]
public class CarColor : GarageItem
{
	public Color color;

	public override string type
	{
		get
		{
			return "color";
		}
	}
}
