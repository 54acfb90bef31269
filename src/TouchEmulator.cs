using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Emulates single touch events using left mouse button clicks. The idea is to be able
/// to use touches without uploading application to android device in the process of development.
/// Emulates following events:
/// - OnPressedBySingleTouch(Vector3) : triggered on mouse left button down
/// - OnSingleTouchMoved(Vector3) : triggered on mouse pos change while left button is pressed
/// - OnSingleTouchReleased(Vector3) : triggered when left mouse button is released
/// </summary>
public class TouchEmulator : MonoBehaviour {
	
  List<TouchableElement> touchableElements = new List<TouchableElement>();
  
  bool prevMouseLeftButtonState;
  
  TouchableElement pressedElement;
  
  public void AddTouchableElement(TouchableElement element) {
    if (element == null || touchableElements.Contains(element))
      return;
    
    touchableElements.Add(element);
  }
  
  // Use this for initialization
  void Start() {
  }
  
  // Update is called once per frame
  void Update() {
    bool isMouseButtonDown = Input.GetMouseButton(0);
	
    if (isMouseButtonDown) {
      if (prevMouseLeftButtonState)
        Moved();
      else
        Pressed();
    }
    else if (prevMouseLeftButtonState) {
      Released();
    }
	
    prevMouseLeftButtonState = isMouseButtonDown;
  }
  
  void Pressed() {

    for (int i = 0; i < touchableElements.Count; i++) {
      touchableElements[i].OnPressedBySingleTouch(new Vector3(
                                                    Input.mousePosition.x, 
                                                    Screen.height - Input.mousePosition.y, 0.0f));
      
      if (touchableElements[i].pressed) {
        pressedElement = touchableElements[i];
        
        break;
      }
    }
  }
  
  void Released() {
    if (pressedElement != null) {
      pressedElement.OnSingleTouchReleased(new Vector3(Input.mousePosition.x, 
                                                       Screen.height - Input.mousePosition.y, 0.0f));
    }
    
    pressedElement = null;
  }
  
  void Moved() {
    if (pressedElement != null) {
      pressedElement.OnSingleTouchMoved(new Vector3(Input.mousePosition.x, 
                                                    Screen.height - Input.mousePosition.y, 0.0f));
    }
  }
}
