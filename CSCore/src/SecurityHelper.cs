namespace QuickMar.Security
{
    public static class SecurityHelper
    {
        /// <summary>
        /// True when the user's permission array grants the right; a right past the end of the
        /// array is not held.
        /// </summary>
        public static bool HasPermission(bool[] permissionArray, SecurityRight right)
        {
            var index = (int)right;
            return permissionArray != null && index >= 0 && index < permissionArray.Length && permissionArray[index];
        }
    }
}
