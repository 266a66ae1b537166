/*
 * Watches release and tap events on the attached button and reads a horizontal swipe from them. It
 * calls scriptTocall's next method for a rightward or zero-x swipe and its prev method for a
 * leftward one. A movement of 10 units or less does nothing.
 */
using UnityEngine;


public class UIButtonGestureDetection : MonoBehaviour 
{
		public MonoBehaviour scriptTocall;
		public string nextSwipMethod;
		public string prevSwipMethod;

        private UIButton button;
        private static float MIN_SWIPE_DELTA = 10f;

        void Start() 
        {
			button = GetComponent<UIButton>();
				 
            button.AddInputDelegate(this.OnInputChange);

        }

        void OnInputChange(ref POINTER_INFO ptr) 
        {
           
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || 
                ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {

				Vector3 direction = ptr.devicePos - ptr.origPos;
				if(direction.magnitude>MIN_SWIPE_DELTA)
				{
					if(direction.x>=0)
					{
						if(scriptTocall!=null)
						{
							// Invoke with a zero delay calls the named method by name through
							// Unity's scheduled-invoke mechanism.
							scriptTocall.Invoke(nextSwipMethod,0);
						}
						Debug.Log("Next!");
					}else
					{
						if(scriptTocall!=null)
						{
							scriptTocall.Invoke(prevSwipMethod,0);
						}
						Debug.Log("Prev!");
					}
				}
                
                
            }
        }
}
