/*
 * Caches responses by log name. Both methods scan the request's public properties for one marked
 * with DBResourceReqAttribute of type LogName, and use that property's value as the JSON file name
 * inside a folder named after the portal. ServerToCache writes the response there and GetCache
 * reads it back. The two only meet when the portal name and the log-name value agree.
 */
using System;
using System.IO;
using System.Reflection;
using RalmeNix.BusinessFramework.Core;
using AddinService.Model.BusinessFramework;
using RalmeNix.JsonModel.Interface;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.DBCommon;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    internal class UserLogidCache:IServerToCache, ICacheProvider
    {
        public void ServerToCache(string portalName, object resp, object req = null, bool isBookCache = false)
        {
            // The folder comes from the portalName argument, while GetCache derives it from the
            // request type. Callers must therefore pass the same name that is registered for that
            // request.
            string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
            if (!Directory.Exists(currBaseDir))
            {
                Directory.CreateDirectory(currBaseDir);
            }

            string jsonFileName = string.Empty;
            // req must not be null here despite its default, because its type is reflected over.
            PropertyInfo[] pis = req.GetType().GetProperties();
            foreach (var pi in pis)
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(pi);

                foreach (Attribute attr in attrs)
                {
                    DBResourceReqAttribute da = attr as DBResourceReqAttribute;
                    // If several properties carry the LogName marker, the last one visited wins.
                    // GetProperties does not guarantee an order, so such a request has no fixed
                    // file name.
                    if (da != null && da.DbResourceReqType == DBResourceReqType.LogName)
                    {
                        // Convert.ToString turns a null property value into an empty string, which
                        // turns off caching below.
                        jsonFileName = Convert.ToString(pi.GetValue(req,null));
                    }
                }
            }
            // Without a log name nothing is written, and the call returns without any signal.
            if (!string.IsNullOrEmpty(jsonFileName))
            {
                string currFile = currBaseDir + jsonFileName + ".json";
                JsonHelper.SaveObject(currFile, resp);
            }

        }

        public bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TResp : class
        {
            string portalName = BusinessCore.ReqTypes[req.GetType()].PortalName;
            string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
            // The folder is created even when the lookup below then misses.
            if (!Directory.Exists(currBaseDir))
            {
                Directory.CreateDirectory(currBaseDir);
            }

            string jsonFileName = string.Empty;
            PropertyInfo[] pis = req.GetType().GetProperties();
            foreach (var pi in pis)
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(pi);
                foreach (Attribute attr in attrs)
                {
                    DBResourceReqAttribute da = attr as DBResourceReqAttribute;
                    if (da != null && da.DbResourceReqType == DBResourceReqType.LogName)
                    {
                        jsonFileName = Convert.ToString(pi.GetValue(req, null));
                    }
                }
            }
            if (!string.IsNullOrEmpty(jsonFileName))
            {               
                string currFile = currBaseDir + jsonFileName + ".json";               
                if (!File.Exists(currFile))
                {
                    resp = default(TResp);
                    returnMsg = "cache file:  not exist";
                    return false;
                }

                try
                {
                    resp = JsonHelper.ReadObject<TResp>(currFile);
                    returnMsg = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    resp = default(TResp);
                    returnMsg = ex.Message;
                    return false;
                }
            }
            // Reached only when no non-empty LogName value was found on the request.
            resp = default(TResp);
            returnMsg = "portalName: " + portalName + "  not support";
            return false;
        }
    }
}
