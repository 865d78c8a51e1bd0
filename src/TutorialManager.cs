/*
 * Holds one flag per tutorial prompt, each starting false, to record which prompts have been
 * shown; it has no methods, so its users set and read the flags directly.
 */
using UnityEngine;

public class TutorialManager {
	public bool shownPutFingerTutorial = false;
    public bool shownMoveHorizontalTutorial = false;
    public bool shownMoveVerticalTutorial = false;
    public bool shownTurnLeftTutorial = false;
    public bool shownTurnRightTutorial = false;
    public bool shownLowFuelTutorial = false;
	public bool shownFuelAheadTutorial = false;
	public bool shownLowHitPointTutorial = false;
	public bool shownLowArmorTutorial = false;
	public bool shownBossTutorial = false;
	public bool shownBossTutorial2 = false;
	public bool shownPowerUpTutorial = false;
	public bool shownPowerDownTutorial = false;
}
