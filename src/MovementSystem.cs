/*
 * Drives networked movement for the master-controlled robot. MoveByDirection and StopMovement only
 * stage a direction, and FixedUpdate commits it at most once every PACKET_SEND_INTERVAL fixed
 * steps. Each committed rotation and speed is recorded in PacketList and sent with its index.
 * Every SYNC_INTERVAL seconds the rounded position is sent with the latest index, and
 * RequestPacket resends recorded packets by index. Clear empties the history and blocks movement
 * until AlertResetDone.
 */
using System.Globalization;
using UnityEngine;

public class MovementSystem : MonoBehaviour {

	public const float SYNC_INTERVAL = 1f;
	public const int PACKET_SEND_INTERVAL = 10;
	public const int PACKET_COMPRESSION_SIZE = 2;

	private RoboControl main;

	private Vector2 currDir = Vector2.zero;
	private Vector2 lastDir = Vector2.zero;
	private float currRot;
	private float lastRot;
	private float syncDelay;

	private bool isMoving;
	private bool resetting;

	private int updateDelay;

	private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>> PacketList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>>();

	/// <summary>
	/// Returns the angle in radians rounded to three decimals, so (0,1) gives 1.571 and a zero
	/// vector gives 0.
	/// </summary>
	public static float DirToRot(Vector2 dir) {
		return (float)System.Math.Round(Mathf.Atan2(dir.y, dir.x), 3);
	}

	public static Vector2 RotToDir(float rot) {
		return new Vector2(Mathf.Cos(rot), Mathf.Sin(rot));
	}

	void Awake () {
		main = GetComponent<RoboControl>();
	}

	void FixedUpdate () {
		if(main.isMaster && !resetting && BattleController.matchStart) {
			if(updateDelay > 0) updateDelay--;

			if(isMoving&&!main.isDash&&!main.isStunned&&main.health>0) {
				if(updateDelay <= 0) {
					// Picks up the latest staged direction. Directions staged between two sends
					// are overwritten, so only the last one is sent.
					if(currDir != lastDir) {
						currDir = lastDir;
						currRot = lastRot;
					}

					updateDelay = PACKET_SEND_INTERVAL;
					// The stop goes with speed 0 (the last rotation kept), so it moves no one.
					float mult = currDir == Vector2.zero ? 0 : main.speedMultiplier;
					PacketList.Add(new System.Collections.Generic.KeyValuePair<float, float>(currRot, mult));
					SendPacket(currRot, mult, PacketList.Count - 1);

					// Once the zero-speed stop packet has been sent, movement stays halted until a
					// new direction is staged.
					if(currDir == Vector2.zero) {
						isMoving = false;
					}
				}

				main.RoboMovement(currDir);
			}

			if(syncDelay >= SYNC_INTERVAL) {
				syncDelay = 0f;

				if(resetting)
				{
					GameControl.client.Send("msR", string.Empty);
				}

				// The ground position uses z as its second coordinate, and both values are rounded
				// to two decimals.
				float x = (float)System.Math.Round(transform.position.x, 2);
				float y = (float)System.Math.Round(transform.position.z, 2);
				GameControl.client.Send("msSp", x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + (PacketList.Count - 1));
			}
			else syncDelay += Time.fixedDeltaTime;
		}
	}

	void SendPacket(float rot, float mult, int dex) {
		GameControl.client.Send("msPk", rot.ToString(CultureInfo.InvariantCulture) + "," + mult.ToString(CultureInfo.InvariantCulture) + "," + dex);
	}

	public void Clear() {
		StopMovement();
		PacketList.Clear();
		resetting = true;
		GameControl.client.Send("msR", string.Empty);
	}

	public void AlertResetDone() {
		resetting = false;
	}

	public void RequestRelocation(Vector2 loc) {
		Vector2 selfPos = Vector2.zero;
		selfPos.x = transform.position.x;
		selfPos.y = transform.position.z;
		MoveByDirection(loc - selfPos);
	}

	public void AlertSyncDone(Vector2 serverPos, bool response) {
		// A false response snaps both the position and moveRange to the server's x and z, keeping
		// the current height.
		if(!response)
			transform.position = main.moveRange = new Vector3(serverPos.x, transform.position.y, serverPos.y);
	}

	public void RequestPacket(int[] packetIndexes) {
		foreach(int val in packetIndexes) {
			// Only indexes that are already recorded are resent.
			if(val < PacketList.Count) {
				SendPacket(PacketList[val].Key, PacketList[val].Value, val);
			}
		}
	}

	public void MoveByDirection(Vector2 dir) {
		if(lastDir != dir && !resetting && !main.isStunned && main.health > 0) {
			isMoving = true;
			lastRot = DirToRot(dir);
			// The stored direction is rebuilt from the rounded angle, so it is a unit vector that
			// matches what the packets send. A zero input yields (1,0).
			lastDir = RotToDir(lastRot);
		}
	}

	public void StopMovement() {
		lastDir = Vector2.zero;
	}
}
