namespace SuperStarfighter
{
    /// <summary>
    /// The identity manager as reached through this namespace: the same scene singleton.
    /// </summary>
    public static class ddNetIdentityManager
    {
        public static global::ddNetIdentityManager Instance
        {
            get { return global::ddNetIdentityManager.Instance; }
        }

        public static global::ddNetIdentityManager _
        {
            get { return global::ddNetIdentityManager.Instance; }
        }
    }
}
