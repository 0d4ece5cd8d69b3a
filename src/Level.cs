public static class Level {
    /// <summary>
    /// The level being played: the stored level + 1.
    /// </summary>
    public static int Get() {
        return BaseDataPerfs.Instance.getCurLevel() + 1;
    }
}
