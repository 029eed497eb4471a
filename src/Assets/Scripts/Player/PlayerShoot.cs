using UnityEngine;

public class PlayerShoot : Photon.MonoBehaviour
{
    private static readonly string PlayerTag = "Player";

    public PlayerWeapon playerWeapon;

    [SerializeField]
    private LayerMask mask;

    private void Update()
    {
        // Only the owner fires; the damage RPC goes to the target's owner.
        if (!photonView.isMine)
            return;

        if(Input.GetButtonDown("LeftClick"))
        {
            Shoot();
        }
    }

    private void Shoot()
    {
        RaycastHit _hit; // This gets overridden every Raycast

        // The ray starts at the main camera and is limited by weapon range and mask.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out _hit, playerWeapon.range, mask))
        {
            // We hit something with the PlayerTag
            if (_hit.transform.tag == PlayerTag)
            {
                // Collider is the one we hit with our raycast
                // Run track command to apply damage
                 _hit.collider.gameObject.GetComponent<PhotonView>().RPC("ApplyDamage", _hit.collider.gameObject.GetComponent<PhotonView>().owner, playerWeapon.damage);

                Debug.Log("Hello");
            }
        }
    }

}
