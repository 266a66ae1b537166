/*
 * Lets the attached button use a hand-sized touch area. In Awake, it builds an override rectangle
 * from the local position of bottomLeft and the size field. OnInputChange forwards a release or
 * tap to a named method, and OnDrawGizmos outlines the rectangle in the editor.
 */
using UnityEngine;

public class UIButtonTouchExtention : MonoBehaviour 
{
		private bool useChildBLCollider =false;
		public Transform bottomLeft;
		public Vector2 size;
		public MonoBehaviour scriptWithMethodToInvoke;
		public string methodToInvoke;

		private eButtonState state = eButtonState.None;
        private UIButton button;
        void Awake()
        {
            button = GetComponent<UIButton>();
			// When this is set, the button is switched to its custom collider and the override
			// rectangle is skipped.
			if(useChildBLCollider )
			{
				button.customCollider = true;
				return;
			}
			if(bottomLeft!=null)
			{
				// The rectangle uses bottomLeft's local position, so it stays relative to its
				// parent.
				float posY = bottomLeft.localPosition.y;
				float posX = bottomLeft.localPosition.x;
				button.overridenRect = new Rect(posX,posY,size.x,size.y);
				button.overrideCollider = true;
			}
        }


        void OnInputChange(ref POINTER_INFO ptr) 
        {
			Debug.Log(ptr.evt);
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || 
                ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
				// methodToInvoke must be set and scriptWithMethodToInvoke must not be null; the
				// message is sent without an argument.
				if(scriptWithMethodToInvoke!=null && methodToInvoke!=null)
				{
					scriptWithMethodToInvoke.SendMessage(methodToInvoke,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		/// <summary>
		/// Draws the four edges of a size.x by size.y box, starting from bottomLeft's world
		/// position.
		/// </summary>
		void OnDrawGizmos() 
		{
			if(bottomLeft==null) return;
			Gizmos.color = Color.green;
			Gizmos.DrawRay(bottomLeft.position,Vector3.right*size.x);
			Gizmos.DrawRay(bottomLeft.position,Vector3.up*size.y);
			Gizmos.DrawRay(bottomLeft.position+Vector3.up*size.y,Vector3.right*size.x);
			Gizmos.DrawRay(bottomLeft.position+Vector3.right*size.x,Vector3.up*size.y);
		}
}
