public enum so
{
    rock = 8,
    couldmn = 9,
    monster = 10
}
