/*
 * Holds the battle screen's controls and, through InitButtons, configures each attack button for
 * the local player's robot.
 */
using UnityEngine;

public class BattleUIController : MonoBehaviour {

	public JoystickControl movementJoystick;
	public AttackButtonControlJoystick[] actionButtons;
	public DashButtonControl dashBtn;

	public TimerUI roundTimer;

	public void InitButtons(){
		RoboControl robo = BattleController._current.myRobo;
		for (int i = 0; i < actionButtons.Length; i++) {
			actionButtons [i].InitButton (robo);
		}
	}
}
