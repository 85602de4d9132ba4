/*
 * Lets an object be given a rendering camera, or pick one itself through the parameterless call.
 */
using UnityEngine;

public interface IUseCamera {
	void SetCamera();
	void SetCamera( Camera c );
	Camera RenderCamera { get; set; }
}
