/*
 * Declares the callback type that receives the control whose keyboard entry is committed.
 */
using UnityEngine;

public delegate void EZKeyboardCommitDelegate( IKeyFocusable control );
