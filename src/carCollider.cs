/*
 * Raises colliderSucceed whenever a 2D trigger contact comes from an object named car_X.
 */
using UnityEngine;
using UnityEngine.Events;

public class carCollider :MonoBehaviour
{
    public UnityAction colliderSucceed;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "car_X" && colliderSucceed!=null)
        {
            colliderSucceed();
        }
    }
}
