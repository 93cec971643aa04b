/*
 * Trigger area that records the Player-tagged object currently inside it and exposes that object
 * and a detected flag for other scripts to poll.
 */
using UnityEngine;

namespace FormaArcanum
{
    [RequireComponent(typeof(Collider2D))]
    public class PelronorDetector : MonoBehaviour
    {
        private GameObject _target;
        private bool _detected;
        /// <summary>
        /// The setters are empty, so assignments from outside are ignored and only the trigger
        /// callbacks change the state.
        /// </summary>
        public GameObject Target { get => _target; set { } }
        public bool Detected { get => _detected; set { } }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                // Each entry replaces any earlier target with the latest object.
                _target = collision.gameObject;
                _detected = true;
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                _target = null;
                _detected = false;
            }
        }
    }
}
