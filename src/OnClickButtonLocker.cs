/*
 * Turns off this object's BoxCollider so it stops receiving clicks; without one, nothing changes.
 */
using UnityEngine;

public class OnClickButtonLocker : MonoBehaviour
{
    public void LockButton()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }
}
