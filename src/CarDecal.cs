/// <summary>
/// folder names the decal texture under Resources/Decals; "0" means no decal.
/// </summary>
[System.Serializable]
public class CarDecal : GarageItem
{
	public string folder;

	public override string type
	{
		get
		{
			return "decal";
		}
	}
}
