// Stand-in for the UnityScript.Lang runtime helper that code converted from UnityScript calls:
// the empty enumerator.
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
    }
}
