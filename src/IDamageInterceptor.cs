/*
 * Contract for blocking a fraction of incoming damage and for registering callbacks on intercept
 * events.
 */
using System;
using UnityEngine;

public interface IDamageInterceptor
{
    public void EnableDamageIntercept(float interceptPercentage);
    public void DisableDamageIntercept();

    void RegisterActionToDamageInterceptEvent(Action action);
    void UnregisterActionToDamageInterceptEvent(Action action);
}
