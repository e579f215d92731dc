/*
 * Base class for screens: Show activates the screen, places it at the origin and marks it shown.
 * While it is shown, Escape starts the OnEscapePressed coroutine.
 */
using UnityEngine;
using System.Collections;

public class GUI_Base : MonoBehaviour 
{
	public Game.dOnIEnumerator OnEscapePressed;

	[HideInInspector]
	public bool isShown;

	[HideInInspector]
	public GUI2D.eID backID;
	[HideInInspector]
	public GUI2D.eID nextID;

	public IEnumerator Show()
	{
		gameObject.SetActive(true);
		transform.position = Vector3.zero;
		isShown = true;
		yield break;
	}

	protected virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && IsEscEnabled() && OnEscapePressed != null)
		{
			// Started on GUI2D.Instance, so it keeps running even if this screen's object is
			// deactivated. Subclasses can change when Escape applies by overriding IsEscEnabled.
			GUI2D.Instance.StartCoroutine(OnEscapePressed());
		}
	}

	protected virtual bool IsEscEnabled()
	{
		return isShown;
	}

	protected virtual void OnDestroy()
	{
		isShown = false;
	}
}
