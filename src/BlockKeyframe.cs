using UnityEngine;

/// <summary>
/// One key of a MovableBlock: offset from the start position, z rotation, time to reach it and the
/// easing of each.
/// </summary>
public class BlockKeyframe {
	public Vector3 pos;
	public float rot;
	public float animTime;
	public BlockKeyframeEasing translationEasing = new BlockKeyframeEasing();
	public BlockKeyframeEasing rotationEasing = new BlockKeyframeEasing();
}

public class BlockKeyframeEasing {
	public MovableBlock.EasingFunction easing;
	public float easingParamA;
	public float easingParamB;
}
