/// <summary>
/// Values are compared numerically in sqrCtr; ids below rock are plain pieces.
/// </summary>
public enum SqrId
{
    rock = 8,
    countdown = 9,
    monster = 10
}
