using UnityEngine;

/// <summary>
/// The plane of the current run. Its maximums and armor are taken from AirplaneManager when a run
/// starts; armor carries over between runs.
/// </summary>
public class SelectedPlane
{
	public int index;
	
	public bool isAlive = true;
	public ShieldMode shieldMode = ShieldMode.NoShield;
	
	public float maxArmor = 100f;
	public float currentArmor = 100f;
	public float maxHealth = 100f;
	public float currentHealth = 100f;
	public float maxFuel = 100f;
	public float currentFuel = 100f;
	public float maneuverability = 50f;
	
	public float damageLeft;
	public float damageRight;
	
	/// <summary>
	/// Readies the plane for a new run: alive, unshielded, undamaged, full health and fuel.
	/// </summary>
	public void Reset()
	{
		isAlive = true;
		shieldMode = ShieldMode.NoShield;
		damageLeft = 0f;
		damageRight = 0f;
		currentHealth = maxHealth;
		currentFuel = maxFuel;
	}
	
	/// <summary>
	/// Armor takes the damage first and health the rest; the side's damage adds up.
	/// </summary>
	public void Hit(DamageSide side, float damage)
	{
		if (side == DamageSide.Left)
			damageLeft += damage;
		else
			damageRight += damage;
		
		float armorDamage = Mathf.Min(currentArmor, damage);
		currentArmor -= armorDamage;
		currentHealth -= damage - armorDamage;
		
		if (currentHealth <= 0f)
		{
			currentHealth = 0f;
			isAlive = false;
		}
	}
}
