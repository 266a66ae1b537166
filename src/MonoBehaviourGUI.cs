using UnityEngine;public class MonoBehaviourGUI:MonoBehaviour{}
