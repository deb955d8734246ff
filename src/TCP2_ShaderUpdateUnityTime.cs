using UnityEngine;

public class TCP2_ShaderUpdateUnityTime : MonoBehaviour
{
	// Update is called once per frame
	void LateUpdate ()
	{
		Shader.SetGlobalFloat("unityTime", Time.time);
	}
}
