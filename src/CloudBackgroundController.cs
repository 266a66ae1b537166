/*
 * Repositions the cloud-screen background so its profile text, bottom bar and title fit inside the
 * visible area of the UI camera, but only on devices whose definition reports overscan. Start
 * checks the device once. AdaptElementsForTV moves the profile points, the name and the bottom bar
 * vertically as one group, then calls AdaptTitleForTV. That method pulls the title in horizontally
 * and re-anchors it to the middle-left. It lowers the title together with the top bar when that
 * bar sits at y = 0, and finally resizes the title if it still overflows.
 */
using RRPlugin;
using UnityEngine;
using System.Collections.Generic;

public class CloudBackgroundController : MonoBehaviour {

	private void Start(){
		// The adaptation runs only once, at Start; on devices without overscan nothing in the
		// background is moved.
		if(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()){
			AdaptElementsForTV();
		}
	}
	
	private void AdaptElementsForTV(){
		Camera targetCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
		
		GameObject bgLayer    = Utils.FindChildByName(gameObject,    "BG_LAYER",     false);
		GameObject profileInfo = Utils.FindChildByName(gameObject, "PROFILE_INFO", false);
		
		GameObject pts = Utils.FindChildByName(profileInfo, "PTS",   false);
		GameObject name = Utils.FindChildByName(profileInfo, "NAME",  false);
		
		GameObject blackBottom = Utils.FindChildByName(bgLayer,    "BLACK_BOTTOM",     false);
		
		// Move inside overscan
		List<Renderer> vMargins = new List<Renderer>(){pts.GetComponent<Renderer>(), name.GetComponent<Renderer>(), 
			blackBottom.GetComponent<Renderer>()};
		// BLACK_BOTTOM is passed both in the margin group and as the only renderer of the centered
		// group.
		List<Renderer> vCentered = new List<Renderer>(){blackBottom.GetComponent<Renderer>()};
		
		RROverscanHelper.MoveRendererGroupInsideOverscan(targetCamera, vMargins, vCentered, eOverscanAxis.Y);
		
		AdaptTitleForTV();
	}
	
	protected void AdaptTitleForTV(){
		Camera targetCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

		GameObject title = GameObject.Find("BG_LAYER/TITLE_TEXT");

		if(title != null)
		{
			RROverscanHelper.MoveRendererInsideOverscan(targetCamera, title.GetComponent<Renderer>(),  eOverscanAxis.X);
			
			TextMesh   tmTitle = title.GetComponent<TextMesh>();
			RRTextController txtTitle = title.GetComponent<RRTextController>();
			
			if(tmTitle != null && txtTitle != null)
			{
				if(tmTitle.anchor != TextAnchor.MiddleLeft)
				{
					// Renderer bounds are axis-aligned in world space, so a rotated title would
					// report a different height; rotation is zeroed just for the read and restored
					// right after.
					Vector3 originalRot = tmTitle.transform.localEulerAngles;
					tmTitle.transform.localEulerAngles = new Vector3(0,0,0); // reset temporally so bounds is accurate
					float halfHeight = txtTitle.GetComponent<Renderer>().bounds.extents.y;
					tmTitle.transform.localEulerAngles = originalRot;
					
					tmTitle.anchor = TextAnchor.MiddleLeft;
					// The title is lowered by half its unrotated height along its own Y axis; with
					// extents.y of 0.5 it moves 0.5 units down.
					title.transform.Translate(new Vector3(0,-halfHeight,0), Space.Self);
				}

				// Workaround to check if we should move elements.
				// Its made to fix cloud screen, so, it will happen in that scene only
				GameObject topLayer = GameObject.Find("BG_LAYER/BLACK_TOP");
				
				if(topLayer != null){
					// The 0.4 shift applies only while the top bar is at world y 0, and it moves
					// the bar and the title by the same amount so they stay aligned.
					if(Mathf.Approximately(topLayer.transform.position.y, 0)){
						topLayer.transform.position += new Vector3(0, -0.4f, 0);
						title.transform.position +=    new Vector3(0, -0.4f, 0);
					}
				}

				List<GameObject> all = new List<GameObject>{title};
				// This runs last, so it sees the title after every move above.
				RROverscanHelper.ResizeOutOfBoundsGroup<MeshRenderer>(targetCamera, all, eOverscanAxis.None);
			}
		}
	}
}
