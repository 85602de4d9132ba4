/*
 * Gives radio buttons a shared contract: a name and an on or off value.
 */
using UnityEngine;

public interface IRadioButton {
	bool Value { get; set; }
	string name { get; set; }
}
