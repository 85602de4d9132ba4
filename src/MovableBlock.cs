using UnityEngine;

public class MovableBlock : Triggerable {
	
	public enum EasingFunction {
		Linear = 0,
	}
	
	public BlockKeyframe[] keyframes = new BlockKeyframe[0];
	public bool animLoop;
	public float delay;
	
	private Vector3 _startPos;
	private float _startRot;
	
	public void SetStartParams(Vector3 pos, float rotZ) {
		_startPos = pos;
		_startRot = rotZ;
	}
}
