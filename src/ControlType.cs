/*
 * Lists the three input schemes: touch, joystick and tilt.
 */
using System;

[Serializable] 
public enum ControlType { TOUCH, JOYSTICK, TILT }
