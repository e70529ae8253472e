/*
 * A weapon manager that creates weapons from several prefabs, chosen at random or in turn. It
 * counts live weapons against the level's maximum and hooks each one's destroy delegate. It
 * launches each weapon along the swipe.
 */
using UnityEngine;

public class MultiPrefabWeaponManager : WeaponManager
{
    public GameObject[] weaponPrefabs;
    protected int currentIndex;
    public bool randomWeapon = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
        GameObject prefab = this.GetPrefab();
        WeaponScript weaponScript = null;
        int weaponLevel = this.GetWeaponLevel();
        bool canCreate = false;
        // Creation is allowed below the level's maximum, or at any count when the maximum does not
        // block creation.
        if (this.currentWeaponCount < this.maximumCount[weaponLevel] || !this.maxCountPreventsCreation)
        {
            canCreate = true;
        }

        // At or over the maximum with blocking off, one existing weapon of this weaponID is
        // removed and the count drops, so the new weapon takes its place.
        if (canCreate && this.currentWeaponCount >= this.maximumCount[weaponLevel] && !this.maxCountPreventsCreation && prefab.GetComponent<WeaponScript>() != null)
        {
            WeaponManagerHandler.RemoveWeaponGO(this.weaponID, prefab.GetComponent<WeaponScript>().destroyTime);
            this.currentWeaponCount--;
        }

        if (canCreate)
        {
            GameObject weaponObject = WeaponManagerHandler.InstantiateWeapon(prefab);
            if (weaponObject != null)
            {
                weaponObject.name = prefab.name;
                weaponScript = weaponObject.GetComponent<WeaponScript>();
                // DestroyWeaponHandler is subscribed before the count is raised, so the count can
                // drop again when this weapon is destroyed.
                weaponScript.destroyWeaponDelegate += new WeaponScript.DestroyWeaponDelegate(this.DestroyWeaponHandler);
                this.currentWeaponCount++;
                weaponScript.InitWeaponScript(iEndedPos, this.GetWeaponLevel());
                // The launch vector runs from the touch's start to its end position.
                this.LaunchWeapon(weaponScript, iEndedPos - iBeganPos, iLaunchForce, this.tapToAutoAim);
            }
        }

        if (this.isCustomizable && weaponScript != null)
        {
            weaponScript.InitializeCustomization(this.skinID);
        }

        return weaponScript;
    }

    protected virtual GameObject GetPrefab()
    {
        GameObject prefab = null;
        if (this.randomWeapon)
        {
            // The integer Random.Range excludes its upper bound, so every index from 0 to Length -
            // 1 can be picked.
            prefab = this.weaponPrefabs[Random.Range(0, this.weaponPrefabs.Length)];
        }
        else
        {
            prefab = this.weaponPrefabs[this.currentIndex];
            this.currentIndex++;
            // Round-robin order: with three prefabs the indices go 0, 1, 2, 0, and so on.
            this.currentIndex %= this.weaponPrefabs.Length;
        }

        return prefab;
    }
}
