namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork is zero, so it is the default.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from cache (if loaded), otherwise fetch from network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Always fetch from network (costs one data transfer).
        /// </summary>
        ReadNetworkOnly,
    }
}
