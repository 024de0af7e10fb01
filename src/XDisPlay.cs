/*
 * Tints the entries of X in myColor, one per life lost, from index life up to 4, and loads the
 * scene with build index 3 once life reaches zero.
 */
using UnityEngine;

public class XDisPlay : MonoBehaviour
{

    public Color myColor;
    public GameObject[] X;
    public int life = 5;

    // Update is called once per frame
    void Update()
    {
        if (life < 5 && life >= 0)
        {
            for (int i = life; i < 5; i++)
            {
                X[i].GetComponent<SpriteRenderer>().color = myColor;
            }

            if (life == 0)
            {
                Application.LoadLevel(3);
            }
        }

        // Below zero, only the last entry is tinted before the scene loads.
        if (life < 0)
        {
            X[4].GetComponent<SpriteRenderer>().color = myColor;
            Application.LoadLevel(3);
        }
    }
}
