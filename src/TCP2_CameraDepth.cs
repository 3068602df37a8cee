/*
 * Adds or removes the camera's depth-texture flag to match RenderDepth on enable and on every
 * Inspector edit.
 */
using UnityEngine;

// Toony Colors Pro - Examples
// Set and debug camera depth on examples scenes

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class TCP2_CameraDepth : MonoBehaviour
{
	public bool RenderDepth = true;

	void OnEnable ()
	{
		SetCameraDepth();
	}

	void OnValidate()
	{
		SetCameraDepth();
	}

	void SetCameraDepth()
	{
		var cam = GetComponent<Camera>();
		if (RenderDepth)
		{
			cam.depthTextureMode |= DepthTextureMode.Depth;
		}
		else
		{
			// Clears only the Depth bit and leaves other depth-texture modes set.
			cam.depthTextureMode &= ~DepthTextureMode.Depth;
		}
	}
}
