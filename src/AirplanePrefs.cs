/// <summary>
/// One garage plane's stats. currentArmor is the part that changes and is saved.
/// </summary>
public class AirplanePrefs
{
	public int maxArmor;
	public int currentArmor;
	public int maxHealth;
	public int maxFuel;
	public float maneuverability;
	public float speed;
	
	public AirplanePrefs(int armor, int health, int fuel, float maneuverability, float speed)
	{
		maxArmor = armor;
		currentArmor = armor;
		maxHealth = health;
		maxFuel = fuel;
		this.maneuverability = maneuverability;
		this.speed = speed;
	}
}
