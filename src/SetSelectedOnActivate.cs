/*
 * Clears the selection on enable, then selects Target whenever nothing is selected, so a shown
 * menu always has a focused control.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SetSelectedOnActivate : MonoBehaviour 
{
	public Selectable Target;

	// Update is called once per frame
	void Update () 
	{
		if( EventSystem.current.currentSelectedGameObject == null )
		{
			Target.Select();
		}
	}

	void OnEnable()
	{
		EventSystem.current.SetSelectedGameObject( null );
	}
}
