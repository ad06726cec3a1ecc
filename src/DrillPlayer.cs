/*
 * Groups one player's drill, camera and GUI references with a player-1 flag; the constructor sets
 * only the flag, drill and camera.
 */
using UnityEngine;

public class DrillPlayer {
	
	public bool isPlayer1;
	public DrillController drill;
	public DrillAngleGUI angleGUI;
	public DrillCamera camera;
	public DrillOilAngleGUI oilAngleGUI;
	public DrillPlayerGUI playerGUI;
	
	public DrillPlayer(DrillController drillController, DrillCamera drillCamera, bool player1) {
		isPlayer1 = player1;
		drill = drillController;
		camera = drillCamera;
	}
}
