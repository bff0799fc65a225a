/// <summary>
/// Music tracks with None at zero; the thirteen stage names repeat StageType's names but sit at
/// different numbers, for example Prototype is 6 here and 0 there.
/// </summary>
public enum MusicType
{
	None,
	Prologue,
	Title,
	StageSelect,
	StageCheck,
	Menu,
	Prototype,
	IceField,
	Wetland,
	Volcano,
	Wildness,
	Temple,
	Canyon,
	Cave,
	Jungle,
	Lake,
	Desert,
	Ruins,
	Mystery,
	BossFightNormal,
	Win,
	GetForce,
	GameOver,
	FortnessMap,
	BossFightFortness,
	BossFightBabusa,
	CreditEvent,
	CreditList,
	CutsceneFortness,
	CutsceneEnding,
	RuinsFinal
}
