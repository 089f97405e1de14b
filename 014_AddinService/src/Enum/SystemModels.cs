namespace AddinService.Enum
{
    /// <summary>
    /// 系统模块类型
    /// </summary>
    public enum SystemModels
    {
        /// <summary>
        /// Explicit values keep the stored module codes stable.
        /// </summary>
        PrepareModel = 0,          //备教模块
        TeachingSeriveModel = 1,   //授课模块
        Client = 2,
        EletricDesk = 3,
        Multimedia = 4,
        Normal = 5,
        OperatingSystem = 6,
        Server = 7,
    }
}
