using UnityEngine;

/// <summary>
/// The knife of the fruit-cutting game. gameEnd is set once the round is over.
/// </summary>
public class KnifeRay : MonoBehaviour
{
	public static bool gameEnd;
}
