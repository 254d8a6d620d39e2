/*
 * Holds a switch for each input layer and wraps the left mouse button as a touch. The getters read
 * the dictionary directly, so a layer has to be set, for example through SetAllowAll, before it is
 * read, or the lookup throws. HandAllow has no setter and changes only through SetAllow.
 */
using System.Collections.Generic;
using UnityEngine;


public static class InputManager {
	private static Dictionary<InputLayer, bool> isAllow = new Dictionary<InputLayer, bool>();


	public static bool MovementAllow {
		get { return isAllow[InputLayer.Movement]; }
		set { isAllow[InputLayer.Movement] = value; }
	}

	public static bool HandAllow {
		get { return isAllow[InputLayer.Hand]; }
	}
	
	public static bool InventoryAllow {
		get { return isAllow[InputLayer.Inventory]; }
		set { isAllow[InputLayer.Inventory] = value; }
	}
	
	public static bool TapAndHoldAllow {
		get { return isAllow[InputLayer.TapAndHold]; }
		set { isAllow[InputLayer.TapAndHold] = value; }
	}

	public static void SetAllow(InputLayer Layer, bool Value = true) {
		isAllow[Layer] = Value;
	}
	
	public static void SetAllowAll(bool Value = true) {
		// This loop walks every value below COUNT, so COUNT has to stay the last entry of
		// InputLayer.
		for (int i = 0; i < (int)InputLayer.COUNT; i++) {
			SetAllow((InputLayer)i, Value);
		}
	}

	public static bool IsThereTouch {
		get { return Input.GetMouseButton((int)MouseButton.Left); }
	}

	public static bool IsThereTouchDown {
		get { return Input.GetMouseButtonDown((int)MouseButton.Left); }
	}

	public static bool IsThereTouchUp {
		get { return Input.GetMouseButtonUp((int)MouseButton.Left); }
	}

	public static Vector2 TouchPosition {
		get { return Input.mousePosition; }
	}

    public enum InputLayer {
        Movement,
        Hand,
        Inventory,
        TapAndHold,

        COUNT
    }

	private enum MouseButton {
		Left = 0,
		Right = 1,
		Middle = 2
	}
}
