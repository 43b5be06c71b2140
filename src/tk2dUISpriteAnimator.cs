using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
	// Use UpdateAnimation to update instead of tk2dSpriteAnimator.LateUpdate
	public override void LateUpdate() 
	{
		// Advances by UI time so sprite animations keep playing while timeScale is zero.
		UpdateAnimation(tk2dUITime.deltaTime);
    }
}
