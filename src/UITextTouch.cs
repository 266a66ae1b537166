/*
 * Gives a text object a clickable area. In Start, it adds a box collider sized from bottomLeft's
 * local position and the size field. A mouse-up-as-button on that collider raises a static event,
 * unless UIManager is missing or is blocking input.
 */
using UnityEngine;
using System;


public class UITextTouch : MonoBehaviour
{
        /// <summary>
        /// The event is static, so one subscription receives clicks from every instance.
        /// </summary>
        public static event System.Action OnNameInputEvent;
        public Transform bottomLeft;
        public Vector2 size;

        private Rect touchRect;
        // Use this for initialization
        void Start()
        {
            if (bottomLeft != null)
            {
                float posY = bottomLeft.localPosition.y;
                float posX = bottomLeft.localPosition.x;
                touchRect = new Rect(posX, posY, size.x, size.y);
                BoxCollider collider = gameObject.AddComponent<BoxCollider>() as BoxCollider;
                collider.size = new Vector3(touchRect.width, touchRect.height, 0f);
                // The collider is centred on the rectangle's middle. For example, posX 0, posY 0
                // and size (4, 2) give centre (2, 1) with zero depth.
                collider.center = touchRect.center;
            }
        }
		void OnDrawGizmos() 
		{
			if(bottomLeft==null) return;
			Gizmos.color = Color.green;
			Gizmos.DrawRay(bottomLeft.position,Vector3.right*size.x);
			Gizmos.DrawRay(bottomLeft.position,Vector3.up*size.y);
			Gizmos.DrawRay(bottomLeft.position+Vector3.up*size.y,Vector3.right*size.x);
			Gizmos.DrawRay(bottomLeft.position+Vector3.right*size.x,Vector3.up*size.y);
		}

        /// <summary>
        /// Unity calls this only when the press and the release both land on this object's
        /// collider.
        /// </summary>
        void OnMouseUpAsButton()
        { 
            if (UIManager.instance != null && !UIManager.instance.blockInput)
            {
                if (OnNameInputEvent != null)
                    OnNameInputEvent();
            }

        }
}
