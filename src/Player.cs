/*
 * Drives the player ship. Touch input moves it toward an average of the ship and the touch points
 * and fires while touched. Trigger contacts route pickups and damage to the health and power
 * components, and health and power events drive sounds, coin bursts and the death sequence. Input
 * stays off until 0.25 seconds after an unpause, and Start calls OnUnpause once to begin play.
 */
using UnityEngine;

public class Player : Singleton<Player> {
		
	[HideInInspector] public PlayerHealth health;
	[HideInInspector] public PlayerPower power;
	[HideInInspector] public PlayerWeapon weapon;

	[SerializeField] GameObject gunFlash;
	[SerializeField] Audio audio;

	[SerializeField] RuntimeAnimatorController samps;
	Animator anim;
	Rigidbody2D rigidbody2D;
	RuntimeAnimatorController defaultAnimator;

	[SerializeField] float moveSpeed = 15f;
	[SerializeField] Vector2 moveOffset = Vector2.right * 2;

	/// <summary>
	/// Starts true, so the ship ignores input until ResumeInput runs.
	/// </summary>
	bool ignoreInput = true;
	bool dead;

	void Awake() {
		audio.Init(gameObject, 4);
		health = GetComponent<PlayerHealth>();
		power = GetComponent<PlayerPower>();
		weapon = GetComponent<PlayerWeapon>();
		anim = GetComponent<Animator>();
		defaultAnimator = anim.runtimeAnimatorController;
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	void Start() {
		GameController.onPause += OnPause;
		GameController.onUnpause += OnUnpause;
		PlayerHealth.onDamaged += PlayHitSound;
		PlayerHealth.onDeath += Dead;
		PlayerHealth.onHealed += PlayHealSound;
		power.onLevelsLost += SpawnCoins;
		power.onBonusIncrement += OnBonusIncrement;
		OnUnpause();
	}

	void SpawnCoins(int count) {
		if(dead) return;

		// Half the lost bars come back as coins, capped at 50: 45 bars give 22 coins, and 200 give
		// 50.
		int coins = Mathf.Min(50, count / 2);
		for(int i = 0; i < coins; i++) {
			GameObject clone = Instantiate(PrefabManager.instance.coin, transform.position, Quaternion.identity);
			clone.GetComponent<ColliderDelay>().enabled = true;
			clone.GetComponent<MoveRigidbody>().speed = Random.insideUnitCircle * 7.5f;
		}
	}

	//Game over
	void Dead() {
		if(dead) return;
		dead = true;
		gunFlash.SetActive(false);
		MusicController.instance.Stop();
		// The ship stays in place for 2 seconds before the explosion and game over.
		Invoke("ExplodeDeath", 2f);
	}

	void OnBonusIncrement() {
		ScoreController.Add(100);
		ScoreController.SpawnScoreText(transform.position, "Bonus + 100");
	}

	void ExplodeDeath() {
		PlayDeathSound();
		Instantiate(PrefabManager.instance.explosion, transform.position, Quaternion.identity);
		// Adding gravity, freeing the constraints and adding velocity and spin lets the wreck
		// tumble away.
		rigidbody2D.gravityScale = 1;
		rigidbody2D.constraints = RigidbodyConstraints2D.None;
		rigidbody2D.velocity = new Vector2(10, 3);
		rigidbody2D.AddTorque(-1, ForceMode2D.Impulse);
		GameController.instance.GameOver();
	}

	//Player input per frame
	void Update() {
		if(dead) return;
		if(ignoreInput) return;
		if(Time.timeScale == 0) return;
		TouchInput();
	}

	//Using mouse movement
	void MouseMovement() {
		Vector2 pos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) + moveOffset;
		transform.position = ClampVectorToBounds(Vector2.Lerp(transform.position, pos, moveSpeed * Time.deltaTime));	
	}

	void TouchInput() {
		Vector2 pos = transform.position;
		int count = Input.touchCount;
		// div starts at 1 because the ship's own position is part of the average, which softens
		// the pull of any one touch.
		int div = 1;
		for(int i = 0; i < count; i++) {
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
			// Touches left of x 8, the right movement edge, are followed directly. Touches right
			// of it count only inside the vertical band, and they act at the edge.
			if(touchPos.x < 8) {
				pos += touchPos + moveOffset;
				div++;
			} else if(touchPos.y > -5 && touchPos.y < 5) {
				pos += new Vector2(8, touchPos.y) + moveOffset;
				div++;
			}
		}
		if(div > 1) {
			// Any counted touch fires the weapon.
			weapon.Shoot();
			gunFlash.SetActive(true);
		} else {
			gunFlash.SetActive(false);
		}
		// Example: ship at (0,0), one touch at (2,1), offset (2,0). pos becomes (4,1) with div 2,
		// so the target is (2,0.5).
		pos /= div;
		// At 15 x 5 = 75 and a 60 fps frame, the lerp factor is about 1.25, which Vector2.Lerp
		// clamps to 1, so the ship usually reaches its target each frame.
		transform.position = ClampVectorToBounds(Vector2.Lerp(transform.position, pos, moveSpeed * 5f * Time.deltaTime));
	}

	//Using axis input to move
	void AxisInput() {
		Vector2 dir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		if(Mathf.Abs(dir.x) <= 0.2f) dir.x = 0;
		if(Mathf.Abs(dir.y) <= 0.2f) dir.y = 0;
		transform.position = ClampVectorToBounds((Vector2)transform.position + (dir * moveSpeed * Time.deltaTime));
	
		//Player input
		if(Input.GetButtonDown("PowerUp")) {
			power.Activate();
		}
		if(Input.GetButton("Shoot")) {
			weapon.Shoot();
		}
	}

	//Collision handling
	void OnTriggerEnter2D (Collider2D other) {
		switch(other.tag) {
			case "Coin":
			power.Increment(1);
			Destroy(other.gameObject);
			break;
			
			case "Health":
			// Health below 3 before healing shows the gain, and a full bar turns the pickup into
			// 1000 points.
			if(health.health < 3) {
				ScoreController.SpawnScoreText(transform.position, "Health + 1");
			} else {
				ScoreController.Add(1000);
				ScoreController.SpawnScoreText(transform.position, "Bonus + 1000");
			}
			health.Add(1);
			Destroy(other.gameObject);
			break;
			
			case "Enemy":
			health.TakeDamage(1);
			// Ramming an enemy costs 1 health and calls ForceKill on the enemy.
			other.GetComponent<EnemyBase>().ForceKill();
			break;
			
			case "EnemyBullet":
			health.TakeDamage(1);
			Destroy(other.gameObject);
			break;
			
			case "EnemyLaser":
			// Lasers are not destroyed on contact, so the health cooldown is what limits repeated
			// hits.
			health.TakeDamage(1);
			break;
			
			case "Samps":
			ActivateSamps();
			break;
		}
	}

	void OnCollisionEnter2D (Collision2D other) {
		if(other.gameObject.tag == "Enemy") {
			health.TakeDamage(1);
			// Ignoring this collider pair stops the ship and this enemy from colliding again.
			Physics2D.IgnoreCollision(GetComponent<Collider2D>(), other.collider);
		}
	}

	//Samps powerup
	public void ActivateSamps() {
		anim.runtimeAnimatorController = samps;
		// The default controller is restored after 20 seconds.
		Invoke("DeactivateSamps", 20);
	}

	void DeactivateSamps() {
		anim.runtimeAnimatorController = defaultAnimator;
	}

	//Audio
	void PlayHitSound() {
		audio.Play("Hit");
	}

	void PlayHealSound() {
		audio.Play("Heal");
	}

	void PlayDeathSound() {
		audio.Play("Death");
	}

	public void PlaySound(AudioClip sound) {
		if(sound == null) return;
		audio.Play(sound);
	}
		
	//Actions
	Vector2 ClampVectorToBounds(Vector2 v) {
		// The x limit of 8 matches the edge that TouchInput uses.
		v.x = Mathf.Clamp(v.x, -14.5f, 8);
		v.y = Mathf.Clamp(v.y, -5, 5);
		return v;
	}

	void OnUnpause() {
		// The short delay keeps the ship from reacting to input right away after an unpause.
		Invoke("ResumeInput", 0.25f);
	}
	
	void OnPause() {
		ignoreInput = true;
	}

	void ResumeInput() {
		ignoreInput = false;
	}
}
