/*
 * Handles rail grinding and respawn points for the local skater, reading and writing state on a
 * SkatingEngine. Init must run first because it finds the scene objects the other methods use.
 * init_rails turns every child of "raildata" into one flat node list, where consecutive nodes more
 * than 80 units apart mark a break between separate rails. find_node snaps the player onto the
 * nearest suitable segment and picks a direction; follow_nodes then advances along it each frame
 * and ends the grind at a rail end. find_point picks the nearest ground-snapped respawn point.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkatingRailHandler: MonoBehaviour
{
	/// <summary>
	/// Two consecutive nodes farther apart than this are treated as belonging to different rails.
	/// The squared form lets comparisons skip a square root.
	/// </summary>
	private const float cMaxMagnitude = 80.0f;
	private const float cMaxSquareMagnitude = cMaxMagnitude * cMaxMagnitude;
	//NodeList Data fields
	public SkatingEngine gScript;
	private GameObject railObj;
	private GameObject respawnObj;
	
	private List<eResetPoint> respawnPoints;
	private Transform rail_trans;
	private Transform spawn_trans;
	/// <summary>
	/// iCount is the index of the node the current segment starts from.
	/// </summary>
	private int iCount;
	/// <summary>
	/// Progress from node iCount toward the next node, as a fraction of the segment length.
	/// </summary>
	private float fCountNorm;
	public Vector3 lastPos;
	public bool isNode;
	public bool isOnSlider;
	public bool isSliding;
	private const float railSpeedFactor = 45.0f;
	
	private float balance;
	public string grindTrick;
	public bool resetTrick;
	
	private List<SkatingRail> railList;
	private Transform r_trans;
	private Transform ptr_trans;
	private eNodeProgression nodeProgression;
	/// <summary>
	/// Length of the current segment, never below 1; follow_nodes divides each frame's progress
	/// step by it.
	/// </summary>
	private float lastRailDist = 10.0f;
	
	//setup nodes on player
	private SkateboardPlayerProfile profile;

	public void Init()
	{
		railObj = GameObject.Find("raildata");
		rail_trans = railObj.transform;
		respawnObj = GameObject.Find("restart");
		spawn_trans = respawnObj.transform;
		r_trans = this.gScript.transform;
		ptr_trans = GameObject.Find("proxy_node_follow").transform;
		iCount = 0;
		fCountNorm = 0;
		isNode = false;
		resetTrick = true;
		lastPos = Vector3.zero;
		railList = new List<SkatingRail>();
		respawnPoints = new List<eResetPoint>();
		
		profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
	}
	
	public void init_achievement()
	{
		//find achievement parent
		GameObject go = GameObject.Find("environment");
		
		foreach(Transform child in go.transform)
		{
			// Names are matched by substring in this order, so a name containing both "pickup_"
			// and "secret_" takes the empty pickup branch and is left untouched.
			if(child.name.IndexOf("pickup_") > -1)
			{
			}else if(child.name.IndexOf("secret_") > -1)
			{
				config_secret(child);
			}else if(child.name.IndexOf("special_trick_") > -1)
			{
				special_trick(child);
			}
		}
	}
	
	private void config_secret(Transform t)
	{
		// Trigger colliders and achievement tags are added only in Tutorial mode. The renderer is
		// hidden in every mode.
		if( CONST.GAME_MODE == GameMode.Tutorial)
		{
			//we only want to add script on Game Play scene
			Collider c = (Collider)t.gameObject.AddComponent(typeof(BoxCollider));
			c.isTrigger = true;
			t.gameObject.tag = ( AchievementTag.SecretArea.ToString());
		}
		t.gameObject.GetComponent<Renderer>().enabled = false;
	}

	private void special_trick(Transform t)
	{
		if( CONST.GAME_MODE == GameMode.Tutorial)
		{
			//we only want to add script on Game Play scene
			Collider c = (Collider)t.gameObject.AddComponent(typeof(BoxCollider));
			c.isTrigger = true;
			t.gameObject.tag = ( AchievementTag.SpecialTrick.ToString() );
		}
		t.gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void init_rails()
	{
		foreach(Transform child in rail_trans)
		{
			// Child order defines node order along the rails. Children whose names contain
			// "grindslide" become coffin rails; all others are normal rails.
			railList.Add(new SkatingRail(child.position, (child.name.Contains("grindslide")) ? eSkatingRailType.RAIL_COFFIN : eSkatingRailType.RAIL_NORMAL, child.gameObject));
		}
	}
	
	public void init_points()
	{
		RaycastHit hit = new RaycastHit();
		foreach(Transform child in spawn_trans)
		{
			// The ray starts 4 units above the marker and reaches 8 units down, so a marker at
			// y=10 finds ground between y=14 and y=6. Markers that miss are skipped with a
			// warning, which shifts the indices of later points.
			if(Physics.Raycast(child.position + Vector3.up * 4.0f, -Vector3.up, out hit, 8.0f, (int)SkateboardGameplayDatabase.Instance.CollisionLayerMask))
			{
				eResetPoint res = new eResetPoint();
				res.pointPosition = hit.point + Vector3.up * SkateboardGameplayDatabase.Instance.SpawnPointUpOffset;
				res.pointEuler = child.eulerAngles;
				res.isSecret = child.name.Contains("_secret");
				
				respawnPoints.Add(res);
			}else 
				Debug.LogWarning("Invalid respawn point position!" + child.gameObject.name, child.gameObject);
		}
		
		// The marker objects are discarded once their data is copied, so respawnPoints is the only
		// source after this.
		Destroy(respawnObj);
	}

	public void find_point(bool hasFoundSecretArea)
	{
		// The large starting distance lets the first eligible point win. If no point is eligible,
		// restartPos and restartRot keep their old values.
		float lastDist = 100000.0f;
		Vector3 playerPos = gScript.m_trans.position;

		//Get the positions of the respawn points closest to the player position
		int start = 0;
		// In multiplayer the server scans indices 0, 2, 4… and the client scans 1, 3, 5…, so the
		// two players use disjoint halves of the list.
		int incremental = 1;
		if (CONST.GAME_MODE == GameMode.MultiPlayer) {
			incremental = 2;
			if (CONST.SESSION_MODE == eNetworkMode.Client) {
				start = 1;
			}
		}
		for(int i = start; i < respawnPoints.Count; i += incremental)
		{
			eResetPoint p = respawnPoints[i];
			if(p.isSecret && !hasFoundSecretArea)
				continue;
			Vector3 tmpPos = p.pointPosition;
			float dist = Vector3.Distance(playerPos, tmpPos);
			if(dist < lastDist)
			{
				lastDist = dist;
				gScript.restartPos = tmpPos;
				gScript.restartRot = p.pointEuler;
			}
		}
	}
	
	public void find_node()
	{
		if (gScript.MySpeed < CONST.GRIND_MIN_SPEED_FOR_GRIND) {
			return;
		}
		
		this.iCount = 0;
		this.fCountNorm = float.MaxValue;
		Vector3 playerPos = gScript.bf_trans.position;
		int estimatedCount = -1;
		Vector3 approx = Vector3.zero;
		Vector3 markedApprox = Vector3.one * 999.0f;
		// Slide tricks only consider segments whose two ends are both coffin rails; a segment with
		// a normal node at either end is skipped.
		bool isFlatDirection = this.grindTrick == "trick2R" || this.grindTrick == "trick2L";
		// This requires at least one node; an empty list makes this index throw.
		SkatingRail rail = railList[0];
		// Each pass tests the segment from node i-1 to node i. A segment that crosses a gap, or is
		// excluded above, just moves the start node on.
		for(var i = 1; i < railList.Count; i++)
		{
			var tmpRail = railList[i];
			//Find the distance between both rails
			if((tmpRail.pos - rail.pos).sqrMagnitude > cMaxSquareMagnitude || (isFlatDirection && (rail.type == eSkatingRailType.RAIL_NORMAL || tmpRail.type == eSkatingRailType.RAIL_NORMAL))){
				rail = tmpRail;
				continue;
			}
			float fNorm = 0.0f;
			approx = Utils.ClosestPointOnLine(rail.pos, tmpRail.pos, playerPos, ref fNorm);
			if((playerPos - approx).sqrMagnitude < CONST.GRIND_PLAYER_MIN_DISTANCEXZ * CONST.GRIND_PLAYER_MIN_DISTANCEXZ && approx.y - playerPos.y < CONST.GRIND_PLAYER_MIN_DISTANCEY_ABOVE && approx.y - playerPos.y >= CONST.GRIND_PLAYER_MIN_DISTANCEY_BELOW)
			{
				// Only projections with fNorm in [0,1], which fall inside the segment, are kept.
				// markedApprox starts far away, so the nearest valid projection wins and
				// estimatedCount stores its segment's start index.
				if((playerPos - approx).sqrMagnitude < (playerPos - markedApprox).sqrMagnitude && fNorm >= 0.0f && fNorm <= 1.0f)
				{
					this.fCountNorm = fNorm;
					markedApprox = approx;
					estimatedCount = i-1;
				}
			}
			rail = tmpRail;
		}
		
		if(estimatedCount != -1)
		{
			this.iCount = estimatedCount;
			
			gScript.inAir = false;
			gScript.isOkToInterrupt = true;
			gScript.animOverride = 0;
			gScript.m_trans.position = markedApprox;
			gScript.sCommand = grindTrick;
			gScript.push_command();
			gScript.hold_2 = true;

			// A neighbour that is a rail edge (a list end or a node next to a gap) is replaced by
			// iCount itself. For example, with iCount 0, IsRailEdge(-1) is true, so
			// clampedBackwards is 0.
			int clampedBackwards = Mathf.Max(this.IsRailEdge(iCount-1) ? iCount : iCount - 1, 0);
			int clampedForwards = Mathf.Min(this.IsRailEdge(iCount + 1) ? iCount : iCount + 1, this.railList.Count - 1);
			Vector3 nBehind = railList[clampedBackwards].pos;
			Vector3 nInfront = railList[clampedForwards].pos;
			Vector3 dest = Vector3.zero;
			// If the node behind lies across a gap the player must move forward, and the reverse
			// also holds. Otherwise the direction nearer the player's facing wins: 20° from the
			// front direction and 160° from the back direction gives forward.
			if(Vector3.Distance(nBehind, railList[iCount].pos) > cMaxMagnitude && clampedForwards != iCount)
			{
				this.nodeProgression = eNodeProgression.forward;
				dest = nInfront;
			}else if(Vector3.Distance(nInfront,railList[iCount].pos) > cMaxMagnitude && clampedBackwards != iCount)
			{
				this.nodeProgression = eNodeProgression.backwards;
				dest = nBehind;
			}else 
			{
				Vector3 dir01 = (nBehind - railList[iCount].pos).normalized;
				Vector3 dir02 = (nInfront - railList[iCount].pos).normalized;
				
				float dot01 = Vector3.Angle(gScript.m_trans.forward,dir01);
				float dot02 = Vector3.Angle(gScript.m_trans.forward,dir02);
				if(dot01 > dot02)
				{
					dest = nInfront;
					this.nodeProgression = eNodeProgression.forward;
				}else 
				{
					dest = nBehind;
					this.nodeProgression = eNodeProgression.backwards;
				}
			}
			
			// These neighbours wrap around the list ends. They are used only to measure the
			// starting segment length.
			int forward = this.iCount + 1 >= this.railList.Count ? 0 : this.iCount + 1;
			int behind = this.iCount - 1 < 0 ? this.railList.Count - 1 : this.iCount - 1;
			
			if(nodeProgression == eNodeProgression.forward)
			{
				if((railList[this.iCount].pos - railList[forward].pos).sqrMagnitude < cMaxSquareMagnitude)
				{
					this.lastRailDist = Mathf.Max(Vector3.Distance(railList[forward].pos,railList[this.iCount].pos),1.0f);
				}else {
					this.lastRailDist = Mathf.Max(Vector3.Distance(railList[behind].pos,railList[this.iCount].pos),1.0f);
				}
			}else 
			{
				if((railList[this.iCount].pos - railList[behind].pos).sqrMagnitude < cMaxSquareMagnitude)
				{
					this.lastRailDist = Mathf.Max(Vector3.Distance(railList[behind].pos,railList[this.iCount].pos),1.0f);
				}else 
				{
					this.lastRailDist = Mathf.Max(Vector3.Distance(railList[forward].pos,railList[this.iCount].pos),1.0f);
				}
				
				// Moving backwards, the segment is re-expressed from its far end. Grabbing at 0.3
				// along segment 4→5 becomes node 5 with progress 0.7 toward node 4.
				this.fCountNorm = 1.0f - this.fCountNorm;
				iCount++;
				iCount = Mathf.Clamp(iCount,0,railList.Count-1);
			}
			
			//calculate rail offset
			ptr_trans.position = gScript.m_trans.position;
			ptr_trans.rotation = gScript.m_trans.rotation;
			ptr_trans.LookAt(dest, Vector3.up);
			
			gScript.balance_ptr.position = gScript.m_trans.position;
			gScript.balance_ptr.rotation = gScript.m_trans.rotation;
			
			//setup grinding state 
			isSliding = true;
			gScript.toggle_shadow(false);
			gScript.sound_script.play_audio(SkatingSoundHandler.eSkatingSound.RAIL_HIT_FX);
			// Slide tricks keep isSliding true and play the slide sound. Every other trick clears
			// isSliding and plays the grind sound.
			switch(grindTrick)
			{
				case "trick2L":
				case "trick2R":
					gScript.sound_script.play_grind_sound(SkatingSoundHandler.eGrindSound.RAIL_SLIDE_FX);
				break;
				default:
					isSliding = false;
					gScript.sound_script.play_grind_sound(SkatingSoundHandler.eGrindSound.RAIL_GRIND_FX);
				break;
			}
			gScript.IsGrind = true;
			gScript.isOkToCast = false;
			isOnSlider = true;
		}
	}
	
	/// <summary>
	/// Returns true for the first and last index, and for any index with a neighbour more than 80
	/// units away.
	/// </summary>
	private bool IsRailEdge(int index)
	{
		if(index <= 0 || index >= this.railList.Count -1)
			return true;
		return (railList[index-1].pos - railList[index].pos).sqrMagnitude > cMaxSquareMagnitude || (railList[index+1].pos - railList[index].pos).sqrMagnitude > cMaxSquareMagnitude;
	}
	
	public void follow_nodes()
	{
		gScript.MySpeed = Mathf.Clamp(gScript.MySpeed,CONST.GRIND_MIN_SPEED,CONST.GRIND_MAX_SPEED);
		
		//Only looks at one direction on the raillist of each point -> OPTIMAL Behavior needs to use left side and right side depending either on player orientation or relative to rail orientation
		int nextRailIndex = 0;
		
		// Each frame's step is deltaTime / segment length × speed × 45. For example, 0.02 / 9 ×
		// 0.2 × 45 gives 0.02.
		fCountNorm += ((Time.deltaTime / this.lastRailDist) * gScript.MySpeed * railSpeedFactor);
		// The cap at 1.2 limits overshoot, so at most one node is passed per frame.
		fCountNorm = Mathf.Clamp(fCountNorm,0.0f,1.2f);
		
		int lastIndex = iCount;
		switch(this.nodeProgression)
		{
			case eNodeProgression.forward:
				if(fCountNorm >= 1.0f)
				{
					fCountNorm -= 1.0f;
					// Reaching the second-to-last node wraps iCount to 0. The jump test below then
					// ends the grind if that node lies more than 80 units from the previous one.
					iCount = iCount + 1 >= railList.Count -1 ? 0 : iCount + 1;
				}
				nextRailIndex = Mathf.Min(iCount + 1, railList.Count - 1);
			break;
			case eNodeProgression.backwards:
				if(fCountNorm >= 1.0f)
				{
					fCountNorm -= 1.0f;
					iCount = iCount -1 < 0 ? railList.Count - 1 : iCount -1;
				}
				nextRailIndex = Mathf.Max(iCount - 1, 0);
			break;
		}
		lastRailDist = Mathf.Max(Vector3.Distance(this.railList[iCount].pos,this.railList[nextRailIndex].pos),1.0f);
		
		Vector3 destVect = railList[nextRailIndex].pos;
		float lngRange = Vector3.Distance(railList[iCount].pos,destVect);
		// The grind ends when the next node is at either list end or equals iCount, when the
		// segment crosses a gap, or when iCount jumped more than 80 units this frame. It also ends
		// when the engine reports a bail or gTime has run out.
		if(nextRailIndex >= railList.Count - 1 || iCount == nextRailIndex || nextRailIndex <= 0 || lngRange > cMaxMagnitude || gScript.MyStat == "bail" || gScript.gTime <= 0 || (railList[iCount].pos - railList[lastIndex].pos).sqrMagnitude > cMaxSquareMagnitude)
		{
			isOnSlider = false;
		}
		
		if(isOnSlider)
		{	
			//Generate a proxy point that look at the node instead
			ptr_trans.position = gScript.m_trans.position;
			ptr_trans.rotation = gScript.m_trans.rotation;
			ptr_trans.LookAt(destVect, Vector3.up);
			
			//Interpolate between the two vectors using the newly calculated fCountNorm. Resulting in the player following the blue path on the editor
			Vector3 pos = Vector3.Lerp(railList[iCount].pos, railList[nextRailIndex].pos, fCountNorm);
			
			//Lerp the rotation of the skater in the direction that it should be lerping to.
			Quaternion q = Quaternion.Slerp(gScript.m_trans.rotation, ptr_trans.rotation, 18.0f * Time.deltaTime);
			
			//Assign the position and the rotation to the player
			gScript.m_trans.position = pos;
			gScript.m_trans.rotation = q;
			
			//Balance pointer goes here
			gScript.balance_ptr.position = gScript.m_trans.position;
		}else if(gScript.IsGrind)
		{
			// A balance under 50 with resetTrick set releases the grind as a completed trick
			// before the rail state is cleared.
			if(balance < 50.0f)
			{
				gScript.isOkToInterrupt = true;
				if(resetTrick)
				{
					gScript.release_balance_grind("grind",0);
					gScript.score_script.DoTricklistPerfect();
				}
			}
			//END Rail state
			this.lastPos = gScript.m_trans.position;
			this.isNode = false;
			gScript.toggle_shadow(true);
			balance = 0.0f;
			gScript.IsGrind = false;
			gScript.isOkToCast = true;
		}
	}
	
	/// <summary>
	/// Starts as none until find_node picks forward or backwards; follow_nodes advances only in
	/// those two states.
	/// </summary>
	private enum  eNodeProgression 
	{
		none,
		forward,
		backwards
	}
}
