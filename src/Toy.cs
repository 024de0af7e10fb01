/*
 * Unity component that only holds a public integer id, defaulting to -1; its Start and Update are
 * empty.
 */
using UnityEngine;

public class Toy : MonoBehaviour {
    public int id = -1;
    void Start () { }
    void Update () { }
}
