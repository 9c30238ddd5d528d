using System;

[Serializable]
public enum TutorialState {
	/// <summary>
	/// Steps are declared in tutorial order, so inserting one shifts the numeric value of every
	/// later step.
	/// </summary>
	Intro,
	Tilt,
	TiltInteract,
	TiltSuccess,
	Swipe,
	Minimap,
	MinimapOne,
	MinimapTwo,
	MinimapThree,
	HUD,
	HUDOne,
	HUDTwo,
	Pause,
	Move,	
	MoveInteract,
	MoveSuccess,
	Battle,
	BattleInteract,
	Inventory,
	InventoryOne,
	InventoryTwo,
	InventoryThree,
	InventoryFour,
	InventoryFive,
	QuickSlot,
	QuickSlotOne,
	QuickSlotTwo,
	QuickSlotThree,
	ControlSwipe,	
    ControlJoy,    
	ControlTilt,	
	endControl,
	Ready,
	EnemyImmune,
	End,
	// Named by the tutorial's callers; placed last so that the raw numbers they pass keep their steps.
	InventoryTutorial,
	PauseIntro,
	Start,
	Quest,
	Level_End
}
