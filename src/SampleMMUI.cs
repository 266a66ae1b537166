/*
 * Test menu drawn with immediate-mode GUI. Start sets the TextManager language resource, and OnGUI
 * stacks three 160x30 buttons. The first disables multitouch and loads the main menu scene; the
 * other two only set the global game and session modes to multiplayer server or client and load
 * nothing.
 */
using UnityEngine;

public class SampleMMUI : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        // load locale
        TextManager.LoadResource = "Language/en_language";
	}
	
	void OnGUI ()
    {
        var x = 5f;
        var Mult_X = 10f;
        var width = 30f;
        var offset = 35f;
        var button_width = 160f;
        if (GUI.Button(new Rect(Mult_X, x , button_width,  width), "Single Player"))
        {
            UIManager.isMultitouchEnabled = false;
            Application.LoadLevel(CONST.MAIN_MENU);
        }
        
        // x+=offset moves each following button 35 px down, so their tops sit at 5, 40 and 75.
        if (GUI.Button(new Rect(Mult_X, x+=offset, button_width,  width), "Sever"))
        {
            CONST.GAME_MODE = GameMode.MultiPlayer;
            CONST.SESSION_MODE = eNetworkMode.Server;
        }
        
        if (GUI.Button(new Rect(Mult_X, x+=offset, button_width,  width), "Client"))
        {
            CONST.GAME_MODE = GameMode.MultiPlayer;
            CONST.SESSION_MODE = eNetworkMode.Client;
        }
    }
}
