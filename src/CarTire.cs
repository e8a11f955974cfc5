/// <summary>
/// folder names the tire model under Resources/Tires; "lowpoly" is the plain tire used in races.
/// </summary>
[System.Serializable]
public class CarTire : GarageItem
{
	public string folder;

	public override string type
	{
		get
		{
			return "tire";
		}
	}
}
