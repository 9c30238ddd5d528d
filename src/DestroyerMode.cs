/*
 * Lists four modes: Ball, Battle, Charge and Hold.
 */
using System;

[Serializable] 
public enum DestroyerMode {  Ball, Battle, Charge, Hold }
