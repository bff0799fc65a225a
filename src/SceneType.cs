/// <summary>
/// Scene identifiers: start and event scenes, then menus, then the thirteen stages in StageType's
/// order but offset, so Prototype is 0 in StageType and 17 here, and the two numbers cannot be used
/// interchangeably.
/// </summary>
public enum SceneType
{
    Initial,
    Prologue,
    FortnessEvent,
    EndingEvent,
    CreditsEvent,
    CreditsList,
    SecretEvent,
    TitleMenu,
    SelectStageMenu,
    LoadMenu,
    OptionMenu,
    SaveMenu,
    GetForceMenu,
    ContinueMenu,
    FortnessMenu,
    ResultMenu,
    TrialMenu,
    PrototypeStage,
    IceFieldStage,
    WetlandStage,
    VolcanoStage,
    WildnessStage,
    TempleStage,
    CanyonStage,
    CaveStage,
    JungleStage,
    LakeStage,
    DesertStage,
    RuinsStage,
    MysteryStage
}
