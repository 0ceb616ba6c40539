/*
 * Tracks power as levels of barsPerLevel bars, up to level 3, filled one coin at a time through
 * Increment. Activate spends it by reporting the level, and Drain then counts the bars down over
 * time and clears the active state. While active, coins become score bonuses and losses are
 * ignored. Taking damage clears all power through LoseAll, which reports the bars lost.
 */
using UnityEngine;
using System.Collections;

public class PlayerPower : Singleton<PlayerPower> {

	public event System.Action<int> onActivated;
	public event System.Action onDrainFinished;
	public event System.Action onBonusIncrement;
	public event System.Action<float> onIncrement;
	public event System.Action<int> onLevelsChanged;
	public event System.Action<int> onLevelsLost;
	public event System.Action onNovaGained;
	public event System.Action onNovaLost;

	[HideInInspector] public bool hasNova;

	bool isActivated;

	[SerializeField] int barsPerLevel = 20;

	[SerializeField] float timePerLevel = 3;
	float timePerBar;

	int level;
	int currentLevelProgress;

	void Awake() {
		//Used for resetting on the way to the next level
		onActivated = null;
		onBonusIncrement = null;
		onIncrement = null;
		onLevelsChanged = null;
		onLevelsLost = null;
	}

	void Start() {
		PlayerHealth.onDamaged += LoseAll;
		// With the defaults, 3 / 20 = 0.15 seconds per bar, so each level lasts timePerLevel
		// seconds while draining.
		timePerBar = timePerLevel / barsPerLevel;
	}

	public void Increment(int amount) {
		// While active or at the top level, coins only give a bonus; at level 3 each one also
		// grants the nova.
		if(isActivated || level >= 3) {
			if(onBonusIncrement != null) {
				onBonusIncrement();
			}
			if(level >= 3) {
				if(onNovaGained != null) {
					onNovaGained();
				}
				hasNova = true;
			}
			return;
		}
		if(level < 3) {
			if(currentLevelProgress < barsPerLevel) {
				currentLevelProgress += amount;
				if(onIncrement != null) {
					onIncrement(1f/barsPerLevel * currentLevelProgress);
				}
			} 
			// Overflow carries: progress 19 plus 1 reaches 20 and reports 1.0, then wraps to 0 and
			// raises the level to 1.
			if(currentLevelProgress >= barsPerLevel) {
				currentLevelProgress -= barsPerLevel;
				level++;
				if(onLevelsChanged != null) {
					onLevelsChanged(level);
				}
			} 
		}
	}

	//Set the level of the player outside this script
	public void SetLevel(int newLevel) {
		if(isActivated) return;
		level = newLevel;
		currentLevelProgress = 0;
		if(onIncrement != null) {
			onIncrement(1f/barsPerLevel * currentLevelProgress);
		}
		if(onLevelsChanged != null) {
			onLevelsChanged(level);
		}
	}

	//Remove all power from the player
	public void LoseAll() {
		if(isActivated) return;
		int total = GetTotalBars();
		level = currentLevelProgress = 0;
		hasNova = false;
		if(onNovaLost != null) {
			onNovaLost();
		}
		if(onLevelsChanged != null) {
			onLevelsChanged(level);
		}
		if(onLevelsLost != null) {
			onLevelsLost(total);
		}
	}

	void SetBar(int totalBars) {	
		int newLevel = totalBars / barsPerLevel;
		int newProgress = totalBars - (newLevel * barsPerLevel);
		// Events fire only when the split level or progress differs from the stored value. For
		// example, 45 bars split into level 2 with progress 5.
		if(newLevel != level) onLevelsChanged(newLevel);
		if(newProgress != currentLevelProgress) onIncrement(1f/barsPerLevel * newProgress);
		level = newLevel;
		currentLevelProgress = newProgress;
	}

	//Used for powerup
	public void Activate() {
		if(isActivated) return;
		// Level 0 cannot activate, and a held nova adds one to the reported level.
		if(level < 1) return;
		isActivated = true;
		if(hasNova) {
			if(onActivated != null) {
				onActivated(level + 1);
			}
			hasNova = false;
			if(onNovaLost != null) {
				onNovaLost();
			}
		} else if(onActivated != null) {
			onActivated(level);
		}
		StartCoroutine("Drain");
		GameObject clone = Instantiate(PrefabManager.instance.powerUpEffect, transform.position, Quaternion.identity);
		clone.transform.parent = transform;
	}

	int GetTotalBars() {
		return (level * barsPerLevel) + currentLevelProgress;
	}

	//Slowly removes power from the player
	IEnumerator Drain() {
		int total = GetTotalBars();
		// Example: level 2 with 5 progress gives 45 bars, drained in 45 x 0.15 = 6.75 seconds.
		while(total > 0) {
			total--;
			SetBar(total);
			yield return new WaitForSeconds(timePerBar);
		}
		isActivated = false;
		if(onDrainFinished != null) {
			onDrainFinished();
		}
	}
}
