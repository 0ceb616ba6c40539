/*
 * Fires the player's weapons at a power level set by PlayerPower events. Shoot fires the standard
 * shot at level 0; otherwise it runs the first level entries of upgrades in order. Each weapon
 * slot has its own cooldown timer, which Update advances every frame and a fire method resets when
 * it fires. Awake must fill upgrades before Shoot runs, and Start needs PlayerPower.instance to
 * exist.
 */
using UnityEngine;
using System;

public class PlayerWeapon : MonoBehaviour {

    /// <summary>
    /// Being a struct, fields are changed in place through weapons[i], not through a copy.
    /// </summary>
    [System.Serializable]
    public struct Weapon
    {
        public string name;
        public AudioClip fireSound;
        public GameObject prefab;
        public float spawnInterval;

        [HideInInspector]
        public float currentInterval;
        [HideInInspector]
        public int currentSpawnCount;

        public Weapon(string pName, GameObject pPrefab, AudioClip pFireSound, float pSpawnInterval)
        {
            name = pName;
            prefab = pPrefab;
            fireSound = pFireSound;
            currentInterval = 0;
            spawnInterval = pSpawnInterval;
            currentSpawnCount = 0;
        }
    }


    [SerializeField]
    private Transform bulletSpawn;
    [SerializeField]
    private Weapon[] weapons;
    [SerializeField]
    private int weaponLevel = 0;

    private Action[] upgrades = new Action[3];


	void Awake () {
        upgrades[0] = DualShot;
        upgrades[1] = Rockets;
        upgrades[2] = Laser;

	}

    void Start()
    {
        PlayerPower.instance.onActivated += OnPowerUp;
        PlayerPower.instance.onDrainFinished += EndPowerUp;
    }

    private void OnPowerUp(int level)
    {
        weaponLevel = level;
        // Level 4 fires all three upgrades and also spawns one Nova, once per activation.
        if (weaponLevel == 4)
        {
            weaponLevel = 3;
            Nova();
        }
    }

    private void EndPowerUp()
    {
        weaponLevel = 0;
    }

    private void StandardShot()
    {
        // For example, with spawnInterval 0.2 and 60 frames per second, this passes about every 12
        // frames.
        if (weapons[0].currentInterval < weapons[0].spawnInterval)
            return;

        weapons[0].currentInterval = 0;
        Instantiate(weapons[0].prefab, bulletSpawn.position, Quaternion.identity);
        Player.instance.PlaySound(weapons[0].fireSound);
    }

    private void DualShot()
    {
        if (weapons[1].currentInterval < weapons[1].spawnInterval)
            return;

        weapons[1].currentInterval = 0;
        Instantiate(weapons[1].prefab, bulletSpawn.position + new Vector3(0, 0.5f), Quaternion.identity);
        Instantiate(weapons[1].prefab, bulletSpawn.position + new Vector3(0, -0.5f), Quaternion.identity);
        Player.instance.PlaySound(weapons[1].fireSound);
    }

    private void Rockets()
    {
        if (weapons[2].currentInterval < weapons[2].spawnInterval)
            return;

        weapons[2].currentInterval = 0;
        GameObject go = Instantiate(weapons[2].prefab, bulletSpawn.position, Quaternion.identity);
        Rocket rocket = go.GetComponent<Rocket>();
        // Over four shots, counts 0 and 2 flip yDir and counts 1 and 3 keep it, so rockets
        // alternate sides; counts 2 and 3 also halve lerpSpeed.
        rocket.yDir *= weapons[2].currentSpawnCount % 2 == 0 ? -1 : 1;
        if (weapons[2].currentSpawnCount > 1)
        {
            rocket.lerpSpeed *= 0.5f;
        }
        rocket.SetYVel(rocket.yDir);

        weapons[2].currentSpawnCount++;
        if (weapons[2].currentSpawnCount >= 4)
            weapons[2].currentSpawnCount = 0;
        Player.instance.PlaySound(weapons[2].fireSound);
    }

    private void Laser()
    {
        if (weapons[3].currentInterval < weapons[3].spawnInterval)
            return;

        weapons[3].currentInterval = 0;
        GameObject go = Instantiate(weapons[3].prefab, bulletSpawn.position, Quaternion.identity);
        // Parenting makes the laser move with the player.
        go.transform.parent = transform;
        Player.instance.PlaySound(weapons[3].fireSound);
    }

    private void Nova()
    {
        // Nova skips the cooldown check.
        GameObject go = Instantiate(PrefabManager.instance.weaponNova, transform.position, Quaternion.identity);
        go.transform.parent = transform;
    }
    public void Shoot()
    {
        if(weaponLevel == 0)
        {
            StandardShot();
        }
        else
        {
            // For example, level 2 runs DualShot then Rockets, and no standard shot.
            for(int i = 0; i < weaponLevel; i++)
            {
                upgrades[i].Invoke();
            }
        }
    }

    void Update()
    {
        // All timers advance, so a newly unlocked weapon can fire at once.
        for(int i = 0; i < weapons.Length; i++)
        {
            weapons[i].currentInterval += Time.deltaTime;
        }
    }
}
