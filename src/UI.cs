/*
 * Gives menu screens shared single-frame input checks read from InputController.instance; being
 * abstract, it only serves as a base class for concrete screens.
 */
using UnityEngine;

public abstract class UI : MonoBehaviour {
    /// <summary>
    /// Each direction check accepts either an axis click or a key press on the mapped direction, so
    /// stick input and keys count alike.
    /// </summary>
    protected bool isKeyUp {
        get { return InputController.instance.isAxisUpClick    || InputController.instance.GetKeyDown( InputController.Up ); }
    }

    protected bool isKeyDown {
        get { return InputController.instance.isAxisDownClick  || InputController.instance.GetKeyDown( InputController.Down ); }
    }

    protected bool isKeyLeft {
        get { return InputController.instance.isAxisLeftClick  || InputController.instance.GetKeyDown( InputController.Left ); }
    }

    protected bool isKeyRight {
        get { return InputController.instance.isAxisRightClick || InputController.instance.GetKeyDown( InputController.Right ); }
    }

    /// <summary>
    /// These read only the arrow keys, without axis input or the mapped direction bindings.
    /// </summary>
    protected bool isKeyboardKeyUp {
        get { return InputController.instance.GetKeyDown( KeyCode.UpArrow ); }
    }

    protected bool isKeyboardKeyDown {
        get { return InputController.instance.GetKeyDown( KeyCode.DownArrow ); }
    }

    protected bool isKeyboardKeyLeft {
        get { return InputController.instance.GetKeyDown( KeyCode.LeftArrow ); }
    }

    protected bool isKeyboardKeyRight {
        get { return InputController.instance.GetKeyDown( KeyCode.RightArrow ); }
    }

	/// <summary>
	/// Confirm reuses the Jump bindings, while cancel below accepts the Shot or Slide bindings,
	/// from keyboard or button.
	/// </summary>
	protected bool isKeyConfirm {
		get { return InputController.instance.GetKeyDown( InputController.Jump ) || InputController.instance.GetKeyDown( InputController.JumpByButton ); }
	}

    protected bool isKeyPause {
        get { return InputController.instance.GetKeyDown( InputController.Pause ) || InputController.instance.GetKeyDown( InputController.PauseByButton ); }
    }

    protected bool isKeyCancel {
        get { return InputController.instance.GetKeyDown( InputController.Shot ) || InputController.instance.GetKeyDown( InputController.ShotByButton ) ||
                             InputController.instance.GetKeyDown( InputController.Slide ) || InputController.instance.GetKeyDown( InputController.SlideByButton ); }
    }

    protected bool isAxisAnyKey {
        get { return InputController.instance.isAxisAnyClick; }
    }
}
