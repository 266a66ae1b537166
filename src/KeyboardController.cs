/*
 * Edits a string from raw keyboard input and shows it on a SpriteText with a blinking "|" cursor.
 * Open must run first to store the callback, limit and sprite. Update appends or deletes
 * characters and reports the text. FixedUpdate toggles the cursor and writes the upper-cased text
 * to the sprite. Setting done stops both.
 */
using System;
using UnityEngine;

public class KeyboardController : MonoBehaviour {
	public void Open (string initText, SpriteText spText, int limit, TextChangedDelegate OnTextChanged) {
		m_onTextChanged = OnTextChanged;

		RRControllerKeyboard inputController = RRInput.Instance.GetController( eControllerType.Keyboard ) as RRControllerKeyboard;
		if (inputController != null) {
			inputController.OnlyNavWithArrows = true;
		}

		m_done = false;
		inputText = initText;
		maxChar = limit;
		spInputText = spText;
		spInputText.Text = inputText;
	}

	public string inputText = string.Empty;
	public string text { get { return inputText; } }

	public bool done {
		get { return m_done; }
		set {
			// Drops a trailing blink cursor, so the result keeps the typed text and case.
			if (inputText.EndsWith("|"))
				inputText = inputText.Substring(0, inputText.Length - 1);
			m_done = value;
		}
	}

	public int maxChar;
	public delegate void TextChangedDelegate( string text );
	private TextChangedDelegate m_onTextChanged;

	private SpriteText spInputText;

	/// <summary>
	/// Counts fixed steps. The cursor is added at 75, then removed at 150, where the count resets,
	/// so it is hidden and shown for about 75 steps each.
	/// </summary>
	private int m_blinkCount = 1;
	private static int BLINK_OFF = 150;
	private static int BLINK_ON = 75;

	private bool m_done = false;

	void Update() {
		if (done)
			return;

		if (Input.anyKey) {
			String sInputString = Input.inputString;
			if (sInputString.Length > 0) {
				if (sInputString.Contains("\b")) { // delete key - 8	
					if(inputText.Length > 0 && Utils.ContainsOnlyASCIICharacter( sInputString ) ) {
						// Makes the next fixed step strip the cursor and restart the blink.
						m_blinkCount = BLINK_OFF;
						// Trims by the sprite text's length, so it relies on that matching
						// inputText.
						inputText = inputText.Substring(0, spInputText.Text.Length - 1);
					}
				} else if(!sInputString.Contains("\n") && !sInputString.Contains("\r")) { // return - done
					if(inputText.Length <= maxChar && Utils.ContainsOnlyASCIICharacter( sInputString ) ) {
						// With the cursor shown, typing goes before it: "AB|" plus "C" gives
						// "ABC|".
						if(inputText.Contains("|")) {
							inputText = inputText.Substring(0, spInputText.Text.Length - 1);
							inputText += sInputString;
							inputText += "|";
						} else if(inputText.Length < maxChar){
							inputText += sInputString;
						}
					}
				}
			}

			// Fires whenever any key is held, even if nothing was typed.
			if(m_onTextChanged != null) {
				m_onTextChanged( inputText );
			}
		}
	}

	void FixedUpdate() {
		if (done || spInputText == null) return;

       	if (m_blinkCount == BLINK_OFF) {
			if(inputText.Contains("|") && spInputText.Text.Length > 0) {
				inputText = inputText.Substring(0, spInputText.Text.Length - 1);
			}
            m_blinkCount = 0;
        } else if (m_blinkCount == BLINK_ON) {
			if(!inputText.Contains("|")) inputText += "|";
        }

		spInputText.Text = inputText.ToUpper();
		++m_blinkCount;
	}
}
