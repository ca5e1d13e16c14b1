using System;

// A stand-in for the obfuscator's runtime class, which this project doesn't have. Only the protection types in
// eeLWLQfhFkDACwY3rX_eQWi5UbBGtP9mSmPfi.cs call it, and nothing uses those: its two members decode and check nothing.
namespace eeLWLQfhFkDACwY3rX
{
    internal static class eQWi5UbBGtP9mSmPfi
    {
        internal static string e93owp6U0(string value, string key)
        {
            throw new NotSupportedException();
        }

        internal static void ce4DmfsmSrOT856tDgfrkMb()
        {
            throw new NotSupportedException();
        }
    }
}
