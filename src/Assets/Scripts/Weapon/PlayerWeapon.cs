/*
 * Plain serializable data, so PlayerShoot's weapon values can be edited in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class PlayerWeapon
{
    public string name = "Glock";

    public float damage = 10f;
    public float range = 100f;
}
