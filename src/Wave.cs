/// <summary>
/// Serializable wave data: an array of creep strings plus two prize bounds, each defaulting to 1.
/// </summary>
[System.Serializable]
public class Wave
{
	public string[] creeps;
	public float prizeMin = 1;
	public float prizeMax = 1;
}
