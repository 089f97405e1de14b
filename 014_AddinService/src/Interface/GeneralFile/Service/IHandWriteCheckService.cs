namespace AddinService.Interface.GeneralFile.Service
{
    /// <summary>
    /// Handwriting service check.
    /// </summary>
    public interface IHandWriteCheckService
    {
        /// <summary>
        /// Check the handwrite gensee service status
        /// </summary>
        /// <returns></returns>
        bool Check();
    }
}
