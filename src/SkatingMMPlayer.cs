/*
 * Drives the opponent's skater in a multiplayer match from text messages. Awake loads two texture
 * sets for the opponent's outfit, board and shoes, spawns a separate Board_Shadow object, and
 * places both at a start node chosen by network role. ReceiveMessageStr parses each message and
 * writes positions, rotations, scale, sound levels and score straight onto the transforms and the
 * shared multiplayer state. Animation names are only recorded there; Update applies them with one
 * cross-fade per change. Stance messages swap the material textures between the A and B sets.
 */
using UnityEngine;
using System;

public class SkatingMMPlayer : MonoBehaviour
{
	private GameObject g_proxy;
	private GameObject r_proxy;
	private Transform skater_mesh;
	private Transform shadow_mesh;
	private Transform t_trans;
	private Transform g_trans;
	private Transform r_trans;
	private Transform start_node;
	private Transform sk_obj;
	private Transform board_obj;
	private Transform shoe_obj;
	private Texture outfitA;
	private Texture outfitB;
	private Texture boardA;
	private Texture boardB;
	private Texture shoeA;
	private Texture shoeB;
	private Material sk_mat;
	private Material board_mat;
	private Material shoe_mat;
	private SkatingMMSoundHandler skSound;
	private SkatingEngine engine;
	
	/*------------------------------------------------------------------------------------//
	//------------------------------BLEND ANIMATION FIELDS--------------------------------//
	//------------------------------------------------------------------------------------*/
	private float blendFactor = 0.3f;
	/// <summary>
	/// nextAnim holds the clip requested by the latest message, and prevAnim the clip last passed
	/// to CrossFade. When they differ, blend_animations runs one cross-fade.
	/// </summary>
	private string nextAnim = string.Empty;
	private string prevAnim = string.Empty;
	
	/*------------------------------------------------------------------------------------//
	//---------------------------------CON MESSAGE FIELDS---------------------------------//
	//------------------------------------------------------------------------------------*/
	private Vector3 skPosition = Vector3.zero;
	/// <summary>
	/// Holds the latest skater pose received. It stays equal to r_trans until the next SkData
	/// message arrives.
	/// </summary>
	private Quaternion skRotation = Quaternion.identity;
	
	void Awake()
	{
		// Both counters are cleared here because ReceiveMessageStr only keeps the larger of the
		// stored and received score. A value left over from an earlier match would otherwise stay
		// on screen.
		MultiplayerController.opponentScore = 0;
		MultiplayerController.opponentLandedTricks = 0;
		this.gameObject.name = this.GetType().ToString();
		engine = (SkatingEngine)FindObjectOfType(typeof(SkatingEngine));
		skSound = (SkatingMMSoundHandler)FindObjectOfType(typeof(SkatingMMSoundHandler));
		skSound.Init();
		GameObject sp = null;
		// The A textures (path asked for with false) serve normal stance and the B textures serve
		// switched stance in SwitchStance. Nothing is assigned here, so the materials keep their
		// prefab textures until the first SkSwitch message.
		this.outfitA = Utils.LoadTexture(SkateboardGameDatabase.Instance.CharacterDefinitions[GameController.INSTANCE.mmCharacterId].OutfitDefinitions[GameController.INSTANCE.mmCharacterOutfit].GetOutfitGameTexturePath(false));
		this.outfitB = Utils.LoadTexture(SkateboardGameDatabase.Instance.CharacterDefinitions[GameController.INSTANCE.mmCharacterId].OutfitDefinitions[GameController.INSTANCE.mmCharacterOutfit].GetOutfitGameTexturePath(true));
		this.boardA = Utils.LoadTexture(SkateboardGameDatabase.Instance.BoardDefinitions[GameController.INSTANCE.mmBoardIndex].GetBoardGameTexturePath(false));
		this.boardB = Utils.LoadTexture(SkateboardGameDatabase.Instance.BoardDefinitions[GameController.INSTANCE.mmBoardIndex].GetBoardGameTexturePath(true));
		this.shoeA = Utils.LoadTexture(SkateboardGameDatabase.Instance.ShoeDefinitions[GameController.INSTANCE.mmShoeIndex].GetShoeGameTexturePath(false));
		this.shoeB = Utils.LoadTexture(SkateboardGameDatabase.Instance.ShoeDefinitions[GameController.INSTANCE.mmShoeIndex].GetShoeGameTexturePath(true));
		// r_proxy is this skater object and g_proxy is a spawned Board_Shadow instance. g_proxy's
		// transform receives the second position and rotation block of each SkData message.
		this.r_proxy = this.gameObject;
		this.g_proxy = Instantiate(Resources.Load("Prefabs/3D/Board_Shadow")) as GameObject;
		this.r_trans = this.r_proxy.transform;
		this.g_trans = this.g_proxy.transform;
		this.skater_mesh = Utils.FindChildByName(this.r_proxy,"SKATER_ROOT").transform;
		this.shadow_mesh = Utils.FindChildByName(this.g_proxy,"shadow_root").transform;
		this.sk_obj = Utils.FindChildByName(this.r_proxy,"skater_mesh").transform;
		// Reading Renderer.materials gives this renderer its own material instances, so later
		// texture swaps change only this skater.
		this.sk_mat = this.sk_obj.GetComponent<Renderer>().materials[0];
		this.board_obj = Utils.FindChildByName(this.r_proxy,"board_mesh").transform;
		this.board_mat = this.board_obj.GetComponent<Renderer>().materials[0];
		this.shoe_obj = Utils.FindChildByName(this.r_proxy,"shoes_mesh").transform;
		this.shoe_mat = this.shoe_obj.GetComponent<Renderer>().materials[0];
		
		// The server instance places the opponent at startPosition02; a client, or any other game
		// mode, uses startPosition01.
		if (CONST.GAME_MODE == GameMode.MultiPlayer && CONST.SESSION_MODE == eNetworkMode.Server)
			sp = GameObject.Find("startPosition02");
		else
			sp = GameObject.Find("startPosition01");
		
		Debug.Log("MM-> " + sp.name);
		this.start_node = sp.transform;
		this.r_trans.position = this.start_node.position;
		this.g_trans.position = this.r_trans.position;
		this.g_trans.rotation = this.r_trans.rotation;
		this.skPosition = this.start_node.position;
		// Because prevAnim starts empty, the first Update cross-fades into idle.
		this.nextAnim = "idle";
	}
	
	void Update()
	{
		blend_animations();
	}
	
	void blend_animations()
	{
		if(this.prevAnim != this.nextAnim)
		{
			this.prevAnim = this.nextAnim;
			// The fade lasts blendFactor seconds, and each SkData message overwrites that value.
			// The fade therefore uses whatever duration was received most recently.
			this.skater_mesh.GetComponent<Animation>().CrossFade(this.nextAnim,this.blendFactor);
		}
	}
	
	/// <summary>
	/// isSwitched true selects the B textures for all three materials; false selects the A
	/// textures.
	/// </summary>
	private void SwitchStance(bool isSwitched)
	{
		if(!isSwitched)
		{
			this.sk_mat.mainTexture = this.outfitA;
			this.board_mat.mainTexture = this.boardA;
			this.shoe_mat.mainTexture = this.shoeA;
		}
		else
		{
			this.sk_mat.mainTexture = this.outfitB;
			this.board_mat.mainTexture = this.boardB;
			this.shoe_mat.mainTexture = this.shoeB;
		}
	}

	/// <summary>
	/// Messages look like "&lt;id&gt;|&lt;time&gt;:&lt;payload&gt;". Messages with no '|' or no ':'
	/// part are dropped silently. Non-numeric id, time or numeric payload fields make int.Parse or
	/// float.Parse throw.
	/// </summary>
	public void ReceiveMessageStr(string msg)
	{
		string[] tmpArgs = msg.Split('|');
		if(tmpArgs.Length < 2)
			return;
		string[] args = tmpArgs[1].Split(':');
		if(args.Length < 2)
			return;
		// The cast does not check the range, so an id that matches no case falls through the
		// switch and is ignored.
		SkatingMessage callbackId = (SkatingMessage)int.Parse(tmpArgs[0]);
		float time = float.Parse(args[0]);
		switch(callbackId)
		{
		case SkatingMessage.SkData:
			// The SkData payload has at least 23 comma fields: 0-2 skater position, 3-5 skater
			// Euler angles, 6-11 the same for g_proxy, 12 animation name, 13 blend time, 14-15
			// grind and roll volume, 16-18 skater scale, 22 score, and optionally 23-24 server
			// time.
			string[] data = args[1].Split(',');
			if(data.Length < 23)
				break;
			//set player data
			float px = float.Parse(data[0]);
			float py = float.Parse(data[1]);
			float pz = float.Parse(data[2]);
			
			float rx = float.Parse(data[3]);
			float ry = float.Parse(data[4]);
			float rz = float.Parse(data[5]);
			
			// Only the skater position gets the 0.5 lift on y; the g_proxy position is applied as
			// received.
			this.skPosition = new Vector3(px,py + 0.5f,pz);
			this.skRotation = Quaternion.Euler(rx,ry,rz);
			this.r_trans.position = this.skPosition;
			this.r_trans.rotation = this.skRotation;
		
			//set board data
			px = float.Parse(data[6]);
			py = float.Parse(data[7]);
			pz = float.Parse(data[8]);
			
			rx = float.Parse(data[9]);
			ry = float.Parse(data[10]);
			rz = float.Parse(data[11]);
			
			
			this.g_trans.position = new Vector3(px,py,pz);
			this.g_trans.rotation = Quaternion.Euler(rx,ry,rz);
			this.nextAnim = data[12];
			this.blendFactor = float.Parse(data[13]);
			this.skSound.UpdateCommonFx(float.Parse(data[14]),float.Parse(data[15]));
			px = float.Parse(data[16]);
			py = float.Parse(data[17]);
			pz = float.Parse(data[18]);
			this.r_trans.localScale = new Vector3(px,py,pz);
			px = float.Parse(data[19]);
			py = float.Parse(data[20]);
			pz = float.Parse(data[21]);
			long score = 0;
			Int64.TryParse(data[22],out score);
			// The shown score only rises. With 1200 stored and 900 received, 1200 stays. Text that
			// TryParse rejects yields 0, which never lowers the score.
			MultiplayerController.opponentScore = Mathf.Max((int)MultiplayerController.opponentScore, (int)score);
			// "N0" groups thousands in the current language's culture, so 12345 shows as "12,345"
			// in English.
			SkatingScoreHandler.INSTANCE.OpponentScoreText = MultiplayerController.opponentScore.ToString("N0",Language.GetCultureForCurrentLanguage());

			// Only a client resyncs the engine clock, and only when at least 25 fields were sent.
			if(CONST.SESSION_MODE == eNetworkMode.Client && data.Length > 24)
				this.engine.sync_server_time(int.Parse(data[23]),int.Parse(data[24]));

			break;
		case SkatingMessage.SkSwitch:
			print(args[1]);
			// A value of 1 means switched stance; any other integer means normal stance.
			int isSwitched = int.Parse(args[1]);
			SwitchStance((isSwitched == 1) ? true : false);
			break;
		case SkatingMessage.SkSkatingFx:
			// The integer is cast straight to the sound enum and played on the opponent's sound
			// handler.
			SkatingSoundHandler.eSkatingSound audio_type = (SkatingSoundHandler.eSkatingSound)int.Parse(args[1]);
			this.skSound.play_audio(audio_type);
			break;
		case SkatingMessage.SkGrindFx:
			SkatingSoundHandler.eGrindSound grind_type = (SkatingSoundHandler.eGrindSound)int.Parse(args[1]);
			this.skSound.play_grind_sound(grind_type);
			break;
		case SkatingMessage.SkToggleShadow:
			int state = int.Parse(args[1]);
			// A value of 1 shows the shadow renderer; any other value hides it.
			this.shadow_mesh.GetComponent<Renderer>().enabled = (state == 1) ? true:false;
			break;
		case SkatingMessage.SkScore:
			Debug.Log("Received -> " + msg);
			// SkScore needs a third ':' part. The final score and the winner value are both passed
			// to mm_end_game, which ends the match.
			if(args.Length < 3)
				break;
			long score_for_mm = long.Parse(args[1]);

			int pForWinner = int.Parse(args[2]);
			this.engine.mm_end_game(score_for_mm,pForWinner);
			break;
		}
	}
}
