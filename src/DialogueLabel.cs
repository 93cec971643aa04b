/*
 * Names of the Ink global variables (declared in globals.ink) that the code reads or writes.
 */
public static class DialogueLabel
{
    public const string clueName = "clueName";
}
