/// <summary>
/// A customization choice of a car (colour, decal or tires). DataController keeps purchases per car
/// under "carItems_" + model + "_" + type, a list of item indices.
/// </summary>
[System.Serializable]
public abstract class GarageItem
{
	/// <summary>
	/// The item's place in the car's list; ApplicationController sets it at launch.
	/// </summary>
	public int index;

	/// <summary>
	/// The coins it costs in the garage; 0 is free.
	/// </summary>
	public int price;

	/// <summary>
	/// The kind of item, as used in the prefs key.
	/// </summary>
	public abstract string type { get; }
}
