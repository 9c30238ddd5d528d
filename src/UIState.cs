/*
 * Nine serializable UI states valued 0 to 8; title is the default.
 */
using System;

[Serializable]
public enum UIState
{
	title,
	mission,
	armory,
	options,
	warpedia,
    upgrades,
    //sections in options
    sounds,
    music,
    controls
}
