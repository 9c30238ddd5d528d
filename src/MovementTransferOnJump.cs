using UnityEngine;
using System;

[Serializable]
public enum MovementTransferOnJump{
	
	/// <summary>
	/// Each member is a policy for how ground velocity carries into a jump or projectile; the
	/// values are positional.
	/// </summary>
	None, // The character just ignores any velocity of the ground when jumping. Very simple.
		
	InitTransfer, // Similar to None but init with velocity of ground.
		
	PermaTransfer, // Common projectiles use permanent velocity transfer on jumping. Projectiles got a arcade-like behaviour.
		
	PermaLocked // Using world points as handle points for projectiles.
		
}
