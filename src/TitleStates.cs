/*
 * Three serializable title screen states; Menu is 0, the default.
 */
using System;

[Serializable]
public enum TitleStates
{
	Menu,
	Options,
	Armory
}
