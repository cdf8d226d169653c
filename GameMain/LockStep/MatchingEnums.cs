namespace GameMain.LockStep.Matching
{
    /// <summary>
    /// 匹配类型（Matching_Window.Set_MatchingType：1 休闲，2 好友房，3 排位）。
    /// </summary>
    public enum MatchingType
    {
        PK1V1 = 1,
        PK2V2 = 2,
        PK3V3 = 3,
    }

    /// <summary>
    /// 阵营（GamePlayerData.MCamp）。
    /// </summary>
    public enum CarmpType
    {
        CampA = 0,
        CampB = 1,
    }
}
