/*
 * A singleton holding the prefabs other scripts instantiate, such as explosions and score text.
 */
using UnityEngine;

public class PrefabManager : Singleton<PrefabManager>
{
    public GameObject coin;
    public GameObject explosion;
    public GameObject powerUpEffect;
    public GameObject scoreText;
    public GameObject weaponNova;
    public GameObject waveEndText;
}
