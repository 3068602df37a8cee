/*
 * Publishes the elapsed game time each frame as the global shader float unityTime.
 */
using UnityEngine;

// Toony Colors Pro - Examples
// Set global unityTime for TCP2 effects

public class TCP2_ShaderUpdateUnityTime : MonoBehaviour
{
	void LateUpdate()
	{
		Shader.SetGlobalFloat("unityTime", Time.time);
	}
}
