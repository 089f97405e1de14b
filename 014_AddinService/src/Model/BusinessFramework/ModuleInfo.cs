/*
 * Plain data holder of settable strings plus one ConfigKeyEnum key, with no logic; each value is
 * whatever the caller last assigned, null or the zero enum value by default.
 */
using RalmeNix.JsonModel.Enum;

namespace AddinService.Model.BusinessFramework
{
    public class ModuleInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public ConfigKeyEnum PortalUrlKey { get; set; }
        public string PortalUrlValue { get; set; }
        public string PortalUrlPrefix { get; set; }
        public string AppIp { get; set; }
        public string AppPort { get; set; }
        public string AppAddress { get; set; }
    }
}
