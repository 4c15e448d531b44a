// Stand-in for Stans Assets Android Native's Google Play services result type (SA.Android.GMS.Common).
using SA.Foundation.Templates;

namespace SA.Android.GMS.Common
{
    /// <summary>A result that carries an object on success.</summary>
    public class AN_LinkedObjectResult<T> : SA_Result
    {
        public AN_LinkedObjectResult(SA_Error error) : base(error) { }

        public T Data { get; }
    }

    internal static class AN_Errors
    {
        // Google Play games status codes: sign-in required, snapshot not found.
        public static SA_Error SignInRequired => new SA_Error(4, "Sign-in required: the player is not signed in to Google Play Games.");
        public static SA_Error SnapshotNotFound(string name) => new SA_Error(4000, "Snapshot not found: " + name);
    }
}
