/// <summary>
/// all terrain types list
/// </summary>
public enum TerrainType
{
	/// <summary>
	/// Grass is the zero default; append new terrain to keep indices.
	/// </summary>
	Grass,
	Sand,
	Ice,
	HighGrass,
	None,
}
