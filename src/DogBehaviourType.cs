/// <summary>
/// Dog behaviour states; Stand is zero, so it is the default value.
/// </summary>
public enum DogBehaviourType
{
    Stand, Sleep, Sit, Swiming, Float, Run, Search, Jump, Shit
}
