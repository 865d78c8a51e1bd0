/*
 * Creates its own AudioSources in Awake, split into a music array and an effects array, so one
 * mute flag per array covers a whole group. Setting either mute property applies it at once
 * through ApplyMutes. Update fades the menu music while a fade is on, and LateUpdate sets the
 * turret loop's volume from what the turrets added during the frame. The remaining public methods
 * start or stop a single source.
 */
using UnityEngine;

/// <summary>
/// One AudioSource per sound. Music and effects are muted apart; the mutes are kept in the
/// settings (SaveManager).
/// </summary>
public class AudioManager : MonoBehaviour
{
	private AudioSource menuMusic, inGameMusic, inGameMusic2;
	private AudioSource gemPick, bossKill, planeAmmoFire, hit, explosion, helicopter, speed, highScore, buy, repair, flyBy;
	private AudioSource airplane, fire, alarm, turret, boat, helicopterLoop;
	private AudioSource[] music;
	private AudioSource[] sfx;
	
	private bool musicMute;
	private bool sfxMute;
	private bool isMenuMusicFadingOut;
	private float turretCoeff;
	
	public bool MusicMute
	{
		get { return musicMute; }
		set { musicMute = value; ApplyMutes(); }
	}
	
	public bool SfxMute
	{
		get { return sfxMute; }
		set { sfxMute = value; ApplyMutes(); }
	}
	
	void Awake()
	{
		// All three music sources loop.
		music = new AudioSource[] { menuMusic = Source(true), inGameMusic = Source(true), inGameMusic2 = Source(true) };
		// The first eleven effects play once; the last six, from airplane onward, loop.
		sfx = new AudioSource[] { gemPick = Source(false), bossKill = Source(false), planeAmmoFire = Source(false),
			hit = Source(false), explosion = Source(false), helicopter = Source(false), speed = Source(false),
			highScore = Source(false), buy = Source(false), repair = Source(false), flyBy = Source(false),
			airplane = Source(true), fire = Source(true), alarm = Source(true), turret = Source(true),
			boat = Source(true), helicopterLoop = Source(true) };
		ApplyMutes();
	}
	
	private AudioSource Source(bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.loop = loop;
		return source;
	}
	
	private void ApplyMutes()
	{
		// Before Awake the arrays are null, so a mute set earlier is only stored; Awake applies it
		// when it calls this method.
		if (music == null)
			return;
		foreach (AudioSource source in music)
			source.mute = musicMute;
		foreach (AudioSource source in sfx)
			source.mute = sfxMute;
	}
	
	void Update()
	{
		// About half a second from full volume to silence, as long as the start-game fade.
		if (isMenuMusicFadingOut)
			menuMusic.volume = Mathf.Max(0f, menuMusic.volume - 2f * Time.deltaTime);
	}
	
	void LateUpdate()
	{
		// The turrets add their nearness during the frame; the loop plays at the sum, then it starts over.
		turret.volume = Mathf.Min(1f, turretCoeff);
		turretCoeff = 0f;
	}
	
	public void StopAll(bool stopMusic, bool stopSfx)
	{
		// Any stop also cancels a running menu-music fade.
		isMenuMusicFadingOut = false;
		if (stopMusic)
			foreach (AudioSource source in music)
				source.Stop();
		if (stopSfx)
			foreach (AudioSource source in sfx)
				source.Stop();
	}
	
	public void MenuMusicPlay()
	{
		isMenuMusicFadingOut = false;
		// Volume goes back to 1 because an earlier fade may have left it at 0; music that is
		// already playing is not restarted.
		menuMusic.volume = 1f;
		if (!menuMusic.isPlaying)
			menuMusic.Play();
	}
	
	public void MenuMusicStop() { isMenuMusicFadingOut = false; menuMusic.Stop(); }
	public void FadeOutMenuMusic() { isMenuMusicFadingOut = true; }
	public void InGameMusicPlay() { inGameMusic.Play(); }
	public void InGameMusicStop() { inGameMusic.Stop(); }
	public void InGameMusic2Play() { inGameMusic2.Play(); }
	public void InGameMusic2Stop() { inGameMusic2.Stop(); }
	
	/// <summary>
	/// Starts the run's loops (and its music unless the boss music plays).
	/// </summary>
	public void StartLoopSfx()
	{
		// If either music source is already playing, neither is restarted.
		if (!inGameMusic.isPlaying && !inGameMusic2.isPlaying)
			inGameMusic.Play();
		airplane.Play();
		fire.Play();
		turret.Play();
	}
	
	/// <summary>
	/// Negative coefficients are ignored.
	/// </summary>
	public void TurretAddCoeff(float coeff) { turretCoeff += Mathf.Max(0f, coeff); }
	public void FireSetIntensity(float intensity) { fire.volume = intensity; }
	
	public void GemPickPlay() { gemPick.Play(); }
	public void BossKillPlay() { bossKill.Play(); }
	public void PlaneAmmoFirePlay() { planeAmmoFire.Play(); }
	public void HitPlay() { hit.Play(); }
	public void ExplosionPlay() { explosion.Play(); }
	public void HelicopterPlay() { helicopter.Play(); }
	public void SpeedPlay() { speed.Play(); }
	public void HighScorePlay() { highScore.Play(); }
	public void BuyPlay() { buy.Play(); }
	public void RepairPlay() { repair.Play(); }
	public void FlyByPlay() { flyBy.Play(); }
	
	public void AirplaneStop() { airplane.Stop(); }
	public void AlarmStop() { alarm.Stop(); }
	public void TurretStop() { turret.Stop(); }
	public void BoatStop() { boat.Stop(); }
	public void HelicopterLoopStop() { helicopterLoop.Stop(); }
}
