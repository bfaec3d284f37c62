/*
 * Sample weapon: item_active spawns bulletPrefab at its own position on counter values divisible
 * by 30, and item_use turns the first child with the horizontal input.
 */
using UnityEngine;

public class WeaponExample : MonoBehaviour, Weapon
{
#region Editor Variables
    public GameObject bulletPrefab;
#endregion

#region Own Functions
    public void item_active(float activeCounter)
    {
        // This is an exact float modulus: 0, 30 and 60 fire, but 29.5 or 30.2 never do.
        if (activeCounter % 30f == 0f)
        {
            Instantiate(bulletPrefab, transform.position, Quaternion.identity);
        }
        
    }

    public void item_use()
    {
        Vector2 userInput = new Vector2(Input.GetAxis("Horizontal"),
                                        Input.GetAxis("Vertical"));

        Transform turret = this.transform.GetChild(0);
        // The sign is flipped, so right input turns it by negative z, up to 1.5 degrees per call.
        turret.Rotate(new Vector3(0f, 0f, userInput.x) * -1.5f);
    }
#endregion
}
