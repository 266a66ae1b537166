/*
 * Creates one inactive instance of each character prefab from the database at Awake, parented to
 * this object at a shared local pose. SetCurrentCharacterByIndex shows one instance, hides the
 * rest, and starts an animation loop on the chosen one that reschedules itself.
 * ApplyTexturesByIndex needs a current character. It sorts that character's renderer materials by
 * name and loads outfit, board, trucks, wheels and shoe textures from database paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterHolder : MonoBehaviour {

	private GameObject currentCharacter;
	[SerializeField]
	private Material m_characterMaterial;
	
	/// <summary>
	/// Keys run from 0 to Count-1 in database order, so the selection loop can index the dictionary
	/// directly.
	/// </summary>
	private Dictionary<int, GameObject> characterObjects = new Dictionary<int, GameObject>();

	public GameObject CurrentCharacter{
		get{
			return currentCharacter;
		}
	}

	/// <summary>
	/// Counts idle plays since the last gesture, giving the cycle idle, idle, gesture.
	/// </summary>
	private int idleAnimCount = 1;
	private string playingAnim = "ui-idle";
	// Use this for initialization
	void Awake () {
		Vector3 desiredPos = new Vector3(3.5f,1.4f,0.9f);
		Quaternion desiredRot = Quaternion.Euler(0,348.9448f,0);

		for(int index = 0; index < SkateboardGameDatabase.Instance.CharacterDefinitions.Count;index++){
			GameObject tempObj = Instantiate(SkateboardGameDatabase.Instance.CharacterDefinitions[index].CharacterPrefab, Vector3.zero, Quaternion.identity)as GameObject;
			tempObj.transform.parent = transform;
			tempObj.SetActive(false);
			tempObj.transform.localPosition = desiredPos;
			tempObj.transform.localRotation = desiredRot;
			characterObjects.Add(index, tempObj);
		}
	}

	public void SetCurrentCharacterByIndex(int aCharacterIndex){
		for(int index = 0; index < characterObjects.Count;index++){
			if(index==aCharacterIndex){
				// Only an inactive target is switched on, so reselecting the shown character keeps
				// its animation cycle. An out-of-range index hides every character but leaves
				// currentCharacter unchanged.
				if(!(characterObjects[index].activeSelf)){
					characterObjects[index].SetActive(true);
					currentCharacter = characterObjects[index];
					idleAnimCount = 0;
					playingAnim = "ui-idle";
					PlayCharacterAnimation();
				}
			}else{
				characterObjects[index].SetActive(false);
			}
		}
	}

	public void ApplyTexturesByIndex(int aCharacterIndex, int aOutfitIndex, int aBoardIndex, int aTruckIndex, int aWheelIndex, int aShoeIndex){
		Material tempMaterialSkate = null;
		Material tempMaterialBoard = null;
		Material tempMaterialTrucks = null;
		Material tempMaterialWheels = null;
		Material tempMaterialShoe = null;
		Renderer[] characterRenderer = currentCharacter.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in characterRenderer){
			// Reading rend.material gives each renderer its own material instance before the
			// serialized material's shader is applied.
			rend.material.shader = m_characterMaterial.shader;
				if(rend.material.name.IndexOf("skater_mat")>-1){
					// Every renderer whose material name contains skater_mat shares one copy, so
					// the single outfit texture reaches all of them.
					if(tempMaterialSkate==null){
						tempMaterialSkate = new Material(rend.material);
						tempMaterialSkate.name = "skater_mat";
					}
					rend.material = tempMaterialSkate;
				}else if(rend.material.name.IndexOf("shoe_mat")>-1 || rend.material.name.IndexOf("shoes_mat")>-1){
					tempMaterialShoe = rend.material;
				}else if(rend.material.name.IndexOf("board_mat")>-1){
					tempMaterialBoard = rend.material;
				}else if(rend.material.name.IndexOf("wheels_mat")>-1){
					tempMaterialWheels = rend.material;
				}else if(rend.material.name.IndexOf("trucks_mat")>-1){
					tempMaterialTrucks = rend.material;
				}
		}
		// All five material kinds must exist on the current character, or the matching line
		// dereferences null.
		tempMaterialSkate.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].OutfitDefinitions[aOutfitIndex].GetOutfitGameTexturePath(false));
		tempMaterialBoard.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.BoardDefinitions[aBoardIndex].GetBoardGameTexturePath(false));
		tempMaterialTrucks.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.TruckDefinitions[aTruckIndex].GetTruckGameTexturePath(false));
		tempMaterialWheels.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.WheelDefinitions[aWheelIndex].GetWheelGameTexturePath(false));
		tempMaterialShoe.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.ShoeDefinitions[aShoeIndex].GetShoeGameTexturePath(false));
	}

	public void PlayCharacterAnimation(){
		// Tracing from 0 after selection: idle makes the count 1, idle makes it 2, then gesture
		// resets it to 0.
		if(idleAnimCount<2){
			playingAnim = "ui-idle";
			idleAnimCount++;
		}else{
			idleAnimCount=0;
			playingAnim = "ui-gesture";
		}
		GameObject tempArmature = Utils.FindChildByName(currentCharacter, "SKATER_ROOT", false);
		tempArmature.GetComponent<Animation>()[playingAnim].wrapMode= WrapMode.Once;
		tempArmature.GetComponent<Animation>()[playingAnim].speed = 1;
		tempArmature.GetComponent<Animation>()[playingAnim].layer = 1;
		tempArmature.GetComponent<Animation>().CrossFade(playingAnim, 0.1f);
		// Cancelling first keeps a single loop running when selection calls this directly. The
		// next call comes at clip length plus 0.1 s, matching the crossfade.
		CancelInvoke("PlayCharacterAnimation");
		Invoke("PlayCharacterAnimation", tempArmature.GetComponent<Animation>()[playingAnim].length+0.1f);
	}
}
