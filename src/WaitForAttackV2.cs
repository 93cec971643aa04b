/*
 * Variant of the wait-for-attack action that finds its damage interceptor on an inspector-assigned
 * object and raises an inspector event each time the action starts.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaitForAttackV2 : FormaArcanum.EnemyActions.WaitForAttack
{
    [SerializeField] Transform damageInterceptorObject;
    [SerializeField] UnityEvent waitStartEvent;
    protected override void Awake()
    {
        // The assigned object must carry an IDirectionalDamageInterceptor component.
        _damageInterceptor = damageInterceptorObject.GetComponent<IDirectionalDamageInterceptor>();
        _damageInterceptor.RegisterActionToDamageInterceptEvent(() => InterceptDamage());
        enabled = false;
    }
    protected override void StartActionFunc()
    {
        base.StartActionFunc();
        waitStartEvent.Invoke();
    }
}
