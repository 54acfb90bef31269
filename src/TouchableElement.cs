/*
 * Base component for touch targets: every member is virtual and, unless overridden, reports hidden
 * and unpressed and ignores touch events.
 */
using UnityEngine;

public class TouchableElement : MonoBehaviour 
{
	virtual public bool visible { get { return false; } }
	virtual public bool pressed { get { return false; } }
	
	virtual public void OnPressedBySingleTouch(Vector3 pt) {}
	virtual public void OnSingleTouchMoved(Vector3 pt) {}
	virtual public void OnSingleTouchReleased(Vector3 pt) {}
	virtual public void AbortCurrentAction() {}
}
