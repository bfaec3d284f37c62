using UnityEngine;

/// <summary>
/// Bullet receiver: an upgrade on the same object takes the damage, otherwise vital machinery takes
/// it; the bullet is always destroyed unless a shield lets it through.
/// </summary>
public class TakeDamage : MonoBehaviour 
{
    void OnTriggerEnter2D(Collider2D coll) 
    {
        // if hit by the Bullet
        if (coll.gameObject.tag == "Bullet") 
        {
            //Do damage if you run into a bullet of the opposite Train
            Bullet bullet = coll.gameObject.GetComponent<Bullet>();
            float damage = bullet.damage;

            IDamageable upgrade = GetComponent<TrainUpgrade>();
            IDamageable vital = GetComponent<TrainVitalMachinery>();

            ControllableShield shield = GetComponent<ControllableShield>();
            if (shield != null) 
            {
                //Shields ignore bullets of their own Train and bouncing bullets
                if (shield.isTopCar == bullet.isTopTrainBullet || bullet.shouldBounce) 
                {
                    return;
                }
            }
            
            if (upgrade != null) 
            {
                upgrade.TakeDamage(damage);
            }
            else if (vital != null)
            {
                vital.TakeDamage(damage);
            }
            Destroy(coll.gameObject);
        }
    }
}
