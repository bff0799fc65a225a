/// <summary>
/// Game progress steps: None at zero, Begin, twelve stage clears, then credits, secret event and
/// result menu.
/// </summary>
public enum GameflowState
{
	None,
	Begin,
	Clear1stStage,
	Clear2ndStage,
	Clear3rdStage,
	Clear4thStage,
	Clear5thStage,
	Clear6thStage,
	Clear7thStage,
	Clear8thStage,
	Clear9thStage,
	Clear10thStage,
	Clear11thStage,
	Clear12thStage,
	CreditEvent,
	CreditList,
	SecretEvent,
	ResultMenu,
}
