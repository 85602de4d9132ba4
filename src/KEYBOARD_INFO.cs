/*
 * Holds settings for an on-screen keyboard: its type, autocorrect, multiline, secure and alert
 * switches, and an insert value.
 */
using UnityEngine;

public struct KEYBOARD_INFO {
	public iPhoneKeyboardType type;
	public bool autoCorrect;
	public bool multiline;
	public bool secure;
	public bool alert;
	public int insert;
}
