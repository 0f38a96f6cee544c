/*
 * Component that logs a fixed test message on every Update, in edit mode as well as play mode.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class CameraEdit : MonoBehaviour
{
	public virtual void Update()
	{
		Debug.Log("test 4");
	}

	public CameraEdit() {}

	public virtual void Main() { }
}
