// Stand-in of the platform's package-signature check (a native plug-in on the device). There is no signed
// package on this machine, so the check always fails and VerifyApp quits the game: the check stays in force.
public static class SignatureVerify
{
    public static bool IsCorrect() => false;
}
