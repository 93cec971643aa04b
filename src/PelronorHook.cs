/*
 * A component whose Start and Update callbacks run with empty bodies.
 */
using UnityEngine;

public class PelronorHook : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
