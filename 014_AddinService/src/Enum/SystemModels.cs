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
        // The client program (053 sets Client) prepares and teaches: its class in a multimedia
        // classroom (019's class-start parts) and its teaching window (011) are the same module.
        Client = PrepareModel,
        Multimedia = PrepareModel,
        Normal = PrepareModel,
        // TEACHSERVICE starts the teaching service.
        Server = TeachingSeriveModel,
        EletricDesk = 3,
        OperatingSystem = 6,
    }
}
