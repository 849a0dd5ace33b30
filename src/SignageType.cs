/// <summary>
/// Kind of a sign in the city. The names live only in the scene and asset data, which are not
/// here, so no value is named; signs carry the kind as its number.
/// </summary>
public enum SignageType
{
}
