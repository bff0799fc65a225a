using UnityEngine;

/// <summary>
/// The title screen's max-life cheat: holding Slide and Call (or their pad buttons) while
/// confirming a title menu row starts a new game with 30 lives. UITitleMenu reads the result after
/// its fade, when the keys may be released, so it is latched here.
/// </summary>
public class TitleCheat : MonoBehaviour
{
    public bool isMaxLifeSuccess { get; private set; }

    private void Update()
    {
        InputController input = InputController.instance;
        bool isConfirm = input.GetKeyDown(InputController.Pause) || input.GetKeyDown(InputController.PauseByButton)
                         || input.GetKeyDown(KeyCode.Return);

        if (isConfirm &&
            (input.GetKey(InputController.Slide) && input.GetKey(InputController.Call) ||
             input.GetKey(InputController.SlideByButton) && input.GetKey(InputController.CallByButton)))
        {
            isMaxLifeSuccess = true;
        }
    }
}
