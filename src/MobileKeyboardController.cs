/*
 * Shows the device's on-screen keyboard for a text field. ShowKeyBoard stores the target label,
 * the callback and the length limit and sets a flag, and the next FixedUpdate opens the keyboard.
 * When the keyboard reports done, the text is cut to the limit, shown uppercased on the label, and
 * sent with its case unchanged to the callback through SendMessage.
 */
using System;
using UnityEngine;

public class MobileKeyboardController : MonoBehaviour
{
	private SpriteText spText;
	
	private bool openKeyBoard;
	
	private TouchScreenKeyboard keyboard;
	
	private MonoBehaviour scriptToCall;
	
	private string textInput = "NAME";

	private string textTitle = "TITLE";

	private string textOutput = "NAME";
	
	private string methodToCall = string.Empty;	
	
	private int textLimit = 16;
	
	private void FixedUpdate()
	{				
		if(openKeyBoard)
		{
			openKeyBoard = false;			
			keyboard = TouchScreenKeyboard.Open(textInput, TouchScreenKeyboardType.ASCIICapable, false, false, false, false, textInput);
		}
	
		if(keyboard != null && keyboard.done)
		{
			textInput = keyboard.text;			
			print("Keyboard Text: " + textInput);
			keyboard = null;
			
			// For example, with a limit of 16, a 20-character entry keeps its first 16 characters.
			if(textInput.Length > textLimit) 
			{
				textInput = textInput.Substring(0,textLimit);
			}			
			
			spText.Text = textInput.ToUpper();			
			
			scriptToCall.SendMessage(methodToCall, textInput);
		}
	}	
	
	public void ShowKeyBoard(SpriteText textRef, MonoBehaviour mono, string callback, int limit, string str = "ENTER TEXT", string title = "TITLE")
	{		
		// While the keyboard is requested, a hardware keyboard controller, if present, is set to
		// navigate only with the arrow keys.
		RRControllerKeyboard controllerKeyboard = RRInput.Instance.GetController(eControllerType.Keyboard) as RRControllerKeyboard;
		if (controllerKeyboard != null)
		{
			controllerKeyboard.OnlyNavWithArrows = true;
		}

		spText = textRef;
		
		textInput = str;
		
		textTitle = title;
		
		scriptToCall = mono;
		
		methodToCall = callback;
		
		textLimit = limit;
		
		openKeyBoard = true;
	}		
}
