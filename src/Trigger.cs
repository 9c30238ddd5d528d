using System;

[Serializable]
public enum Trigger
{
    /// <summary>
    /// Trigger and TriggerFunction list the same names in the same order, so equal names share a
    /// numeric value.
    /// </summary>
    OnClick,	 		// Mouse or touch button pressed and released
    OnMouseOver,	 	// Mouse over
    OnMouseOut,	 	// Mouse out
    OnPress,			// Mouse or touch pressed state
    OnRelease			// Mouse or touch released state
}

[Serializable]
 internal enum TriggerFunction
{
    OnClick,	 		// Mouse or touch button pressed and released
    OnMouseOver,	 	// Mouse over
    OnMouseOut,	 	// Mouse out
    OnPress,			// Mouse or touch pressed state
    OnRelease			// Mouse or touch released state
}
