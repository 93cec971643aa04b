/*
 * Action that counts shots on a fixed interval while enabled. It reports success after
 * numberOfShots and failure whenever the detector loses the player. The first shot comes one full
 * delayPerShot after start, because the timer is preset to that delay rather than to zero.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class ShootPlayer : EnemyAction
    {
        [SerializeField] private PelronorDetector playerDetector;
        
        [Range(0.1f, 3)]
        public float delayPerShot = 1;
        public int numberOfShots;

        [SerializeField]
        private UnityEvent onStartShooting;
        
        [SerializeField]
        private UnityEvent onStopShooting;

        private int shotCount;
        float delayTimer;
        
        protected override void StartActionFunc()
        {
            onStartShooting.Invoke();
            delayTimer = delayPerShot;
            shotCount = 0;
        }
        
        protected override void StopActionFunc()
        {
            onStopShooting.Invoke();
        }
        
        protected override ActionStatus GetActionStatus()
        {
            if (!playerDetector.Detected)
            {
                return ActionStatus.FAILURE;
            }
            // With numberOfShots 0 the first tick succeeds without any shot being counted.
            if (shotCount >= numberOfShots)
            {
                return ActionStatus.SUCCESS;
            }
            return ActionStatus.RUNNING;
        }
        
        void Update()
        {
            delayTimer -= Time.deltaTime;
            // With delayPerShot 1, shots register near 1s, 2s and 3s after start; any time left
            // below zero is dropped when the timer is reset.
            if (delayTimer <= 0)
            {
                Debug.Log("Shoot");
                ++shotCount;
                delayTimer = delayPerShot;
            }
        }
    }
}
