/*
 * Holds static cheat switches and a money amount, plus per-instance force flags; Awake publishes
 * the newest instance in INSTANCE, and Start keeps its GameObject across scene loads.
 */
using UnityEngine;public class CHEATS  : MonoBehaviourGUI{

    public static   CHEATS INSTANCE;
    public static int   UNLIMITED_MONEY = 1000000;
    public static bool UNLOCK_EVERYTHING = false;
    public static bool FRESH_INSTALL = false;
    public static bool CHEAT_MONEY = false;
    public bool FORCE_WIN = false;
    public bool FORCE_FINISH = false;

    void Awake   (){

        INSTANCE = this;
    }
    void Start   (){

        DontDestroyOnLoad(gameObject);
    }
}
