/*
 * Declares the input callback type, which receives pointer information by reference.
 */
using UnityEngine;

#region delegates
public delegate void EZInputDelegate( ref POINTER_INFO ptr );
#endregion
