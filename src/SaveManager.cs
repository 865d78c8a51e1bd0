/*
 * Reads and writes Globals' settings, player stats, actions, tutorial state and mission progress
 * through PlayerPrefs. Most of it goes by reflection through Write and Read, which pair every
 * public field of an object with one key. Each object gets its own prefix, so the same field name
 * in two objects never shares a key. The settings, plane and mission calls look up the Audio
 * Manager or Main Manager object, so they need it in the loaded scene.
 */
using UnityEngine;
using System.Reflection;

/// <summary>
/// Keeps the game's state in PlayerPrefs. Each Save… sets its keys; SaveAllGameData writes them
/// to disk. A Load… leaves a value as it is when its key was never saved.
/// </summary>
public class SaveManager
{
	public static void SaveSettings()
	{
		Write("Controls.", Globals.controlSettings);
		PlayerPrefs.SetInt("GraphicsQuality", (int)Globals.graphicsQuality);
		PlayerPrefs.SetInt("ImmersiveMode", Globals.isImmersiveModeOn ? 1 : 0);
		AudioManager audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
		PlayerPrefs.SetInt("MusicMute", audioManager.MusicMute ? 1 : 0);
		PlayerPrefs.SetInt("SfxMute", audioManager.SfxMute ? 1 : 0);
	}
	
	public static void LoadSettings()
	{
		Read("Controls.", Globals.controlSettings);
		Globals.graphicsQuality = (GraphicsQuality)PlayerPrefs.GetInt("GraphicsQuality", (int)Globals.graphicsQuality);
		Globals.isImmersiveModeOn = PlayerPrefs.GetInt("ImmersiveMode", Globals.isImmersiveModeOn ? 1 : 0) == 1;
		AudioManager audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
		// Unlike the other reads, the mute flags fall back to false when never saved rather than
		// keeping their current value.
		audioManager.MusicMute = PlayerPrefs.GetInt("MusicMute", 0) == 1;
		audioManager.SfxMute = PlayerPrefs.GetInt("SfxMute", 0) == 1;
	}
	
	public static void SaveLastHintIndex()
	{
		PlayerPrefs.SetInt("LastHintIndex", Globals.hintManager.GetCurrentHintIndex());
	}
	
	/// <summary>
	/// The index of the last hint shown, -1 before any.
	/// </summary>
	public static int LoadLastHintIndex()
	{
		return PlayerPrefs.GetInt("LastHintIndex", -1);
	}
	
	public static void SavePlayerStats()
	{
		Write("PlayerStats.", Globals.playerStats);
	}
	
	public static void LoadPlayerStats()
	{
		Read("PlayerStats.", Globals.playerStats);
	}
	
	public static void SavePlayerActions()
	{
		Write("PlayerActions.", Globals.playerActions);
	}
	
	public static void LoadPlayerActions()
	{
		Read("PlayerActions.", Globals.playerActions);
	}
	
	public static void SaveTutorialManager()
	{
		Write("Tutorial.", Globals.tutorialManager);
	}
	
	public static void LoadTutorialManager()
	{
		Read("Tutorial.", Globals.tutorialManager);
	}
	
	public static void SaveSelectedPlaneIndex()
	{
		PlayerPrefs.SetInt("SelectedPlaneIndex", Globals.selectedPlane.index);
	}
	
	public static void LoadSelectedPlaneIndex()
	{
		Globals.selectedPlane.index = PlayerPrefs.GetInt("SelectedPlaneIndex", Globals.selectedPlane.index);
	}
	
	public static void SavePlaneStats(int index)
	{
		// Only the current armor is kept per plane, under PlaneArmor plus the index, such as
		// PlaneArmor1.
		PlayerPrefs.SetInt("PlaneArmor" + index, AirplanePrefsOf(index).currentArmor);
	}
	
	public static void LoadPlaneStats(int index)
	{
		AirplanePrefs prefs = AirplanePrefsOf(index);
		prefs.currentArmor = PlayerPrefs.GetInt("PlaneArmor" + index, prefs.currentArmor);
	}
	
	public static void SaveAllGameData()
	{
		PlayerPrefs.Save();
	}
	
	private static AirplanePrefs AirplanePrefsOf(int index)
	{
		return GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs[index];
	}
	
	/// <summary>
	/// Sets one key per public field of o (prefix + field name): ints, bools and enums as ints,
	/// floats as floats, dates as strings.
	/// </summary>
	private static void Write(string prefix, object o)
	{
		// GetFields without flags returns every public field, static ones included, so adding a
		// public field to a saved class adds a key.
		foreach (FieldInfo field in o.GetType().GetFields())
		{
			object value = field.GetValue(o);
			// DateTime goes through ToBinary, which keeps its Kind. Bools become 1 or 0 and enums
			// their underlying number, and a value Convert.ToInt32 cannot convert makes this
			// throw.
			if (value is float)
				PlayerPrefs.SetFloat(prefix + field.Name, (float)value);
			else if (value is System.DateTime)
				PlayerPrefs.SetString(prefix + field.Name, ((System.DateTime)value).ToBinary().ToString());
			else
				PlayerPrefs.SetInt(prefix + field.Name, System.Convert.ToInt32(value));
		}
	}
	
	private static void Read(string prefix, object o)
	{
		foreach (FieldInfo field in o.GetType().GetFields())
		{
			string key = prefix + field.Name;
			System.Type type = field.FieldType;
			// Missing keys are skipped, so a field added after the last save keeps its initial
			// value.
			if (!PlayerPrefs.HasKey(key))
				continue;
			// These checks must come before the int fallback: a bool is true only for the stored
			// value 1, and an enum is rebuilt from its number through Enum.ToObject.
			if (type == typeof(float))
				field.SetValue(o, PlayerPrefs.GetFloat(key));
			else if (type == typeof(System.DateTime))
				field.SetValue(o, System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key))));
			else if (type == typeof(bool))
				field.SetValue(o, PlayerPrefs.GetInt(key) == 1);
			else if (type.IsEnum)
				field.SetValue(o, System.Enum.ToObject(type, PlayerPrefs.GetInt(key)));
			else
				field.SetValue(o, PlayerPrefs.GetInt(key));
		}
	}
	
	public static void SaveActiveMissions()
	{
		MissionManager missionManager = GameObject.Find("Main Manager").GetComponent<MissionManager>();
		for (int i = 0; i < 3; i++)
			PlayerPrefs.SetInt("MissionProgress" + i, missionManager.missionProgress[i]);
	}
	
	public static void LoadActiveMissions()
	{
		MissionManager missionManager = GameObject.Find("Main Manager").GetComponent<MissionManager>();
		// Progress falls back to 0 for slots never saved, MissionProgress0 to MissionProgress2.
		for (int i = 0; i < 3; i++)
			missionManager.missionProgress[i] = PlayerPrefs.GetInt("MissionProgress" + i, 0);
	}
	
	public static void SaveDailyMission()
	{
		// The daily mission object goes through the same reflection as the stats, under the
		// DailyMission. prefix.
		Write("DailyMission.", GameObject.Find("Main Manager").GetComponent<MissionManager>().dailyMission);
	}
	
	public static void LoadDailyMission()
	{
		Read("DailyMission.", GameObject.Find("Main Manager").GetComponent<MissionManager>().dailyMission);
	}
}
