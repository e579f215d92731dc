/*
 * Fades the shader's _Alpha: progress 0.25 sets it to 0.75, clamped to 0..1.
 */
using UnityEngine;
using System.Collections;

public class Progressbar : MonoBehaviour 
{
	public MeshRenderer rend_pb;

	public void SetProgress(float progress)
	{
		rend_pb.material.SetFloat("_Alpha", Mathf.Clamp01(1 - progress));
	}
}
