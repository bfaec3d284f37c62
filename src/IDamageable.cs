/*
 * Declares what damageable objects expose: taking float damage, reporting health, and whether they
 * are destroyed.
 */
using UnityEngine;

internal interface IDamageable {

    void TakeDamage(float damage);
    float GetHealth();
    bool IsDestroyed();
}
