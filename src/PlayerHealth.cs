/*
 * Holds the player's health and announces changes through static events. Damage is ignored while
 * shielded or during a cooldown after each hit, and reaching zero or less raises onDeath.
 */
using UnityEngine;

public class PlayerHealth : Singleton<PlayerHealth> {

	
	public static event System.Action onDamaged;
	public static event System.Action onDeath;
	public static event System.Action onHealed;
	public static event System.Action<int> onHealthChanged;

	[SerializeField] bool shielded;

	Flash flash;

	bool isCooldown;
	public int health = 3;
	[SerializeField] float damageCooldown = 1f;
	[SerializeField] int maxHealth = 3;

	//Cleanup subscribers on the way to the next level
	void Awake() {
		flash = GetComponent<Flash>();
		onDamaged = null;
		onDeath = null;
		onHealed = null;
		onHealthChanged = null;
	}

	//Add to or subtract from current player health
	public void Set(int amount) {
		// Set reports the new value but never raises onHealed or onDeath.
		health = Mathf.Min(amount, maxHealth);
		if(onHealthChanged != null) {
			onHealthChanged(health);
		}
	}
	public void Add(int amount) {
		health = Mathf.Min(health + amount, maxHealth);
		if(onHealthChanged != null) {
			onHealthChanged(health);
		}
		if(onHealed != null) {
			onHealed();
		}
	}
	public void TakeDamage() {
		TakeDamage(1);
	}
	public void TakeDamage(int amount) {
		if(shielded) return;
		if(isCooldown) return;
		isCooldown = true;
		// Each accepted hit blocks further damage for damageCooldown seconds.
		Invoke("ResetCooldown", damageCooldown);
		health = Mathf.Min(health - amount, maxHealth);
		flash.Enable();
		if(onHealthChanged != null) {
			onHealthChanged(health);
		}
		if(onDamaged != null) {
			onDamaged();
		}
		// A large amount can push health below zero, and any value at or under zero counts as
		// death. For example, 1 health hit for 1 fires onDamaged and then onDeath.
		if(health <= 0) {
			Die();
		}
	}
	public void Die() {
		if(onDeath != null) {
			onDeath();
		}
	}
	void ResetCooldown() {
		isCooldown = false;
	}
}
