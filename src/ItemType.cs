/// <summary>
/// A one-member enumeration whose only value is eAll.
/// </summary>
public enum ItemType
{
	eAll
}
