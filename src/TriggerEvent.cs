using UnityEngine;

/// <summary>
/// Passes this object's trigger contacts on to its listeners.
/// </summary>
public class TriggerEvent : MonoBehaviour
{
	public event System.Action<TriggerEvent, Collider2D> onTriggerEnter2D;

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (onTriggerEnter2D != null)
			onTriggerEnter2D(this, collider);
	}
}
