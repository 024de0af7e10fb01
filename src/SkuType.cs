/// <summary>
/// An enumeration with two values, Managed and Unmanaged.
/// </summary>
public enum SkuType
{
	Managed,
	Unmanaged
}
