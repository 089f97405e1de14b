using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AddinService.Model.BusinessModel;
using MelroRex.LaunchUtils;
using RalmeNix.DBCommon;
using RalmeNix.DBCommon.BuninessQueue;
using RalmeNix.DBCommon.Resource;
using RalmeNix.DBCommon.User;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using Xunit;

namespace RalmeNix.Tests.DBCommon
{
    /// <summary>The user database is one per process (SQLiteHelper.InitDB): these tests run one at a time.</summary>
    [CollectionDefinition("UserDB", DisableParallelization = true)]
    public class UserDbCollection { }

    [Collection("UserDB")]
    public class UserDatabaseTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly string dbPath;

        public UserDatabaseTests()
        {
            // As DBBusinessPart opens it at start: <DATABASE_PATH>\UserDB_<DBVERSION>.db, folder not yet made.
            dbPath = Path.Combine(folder.Path, "db", "UserDB_1.db");
            Assert.True(SQLiteHelper.InitDB(dbPath, "1"));
        }

        public void Dispose() => folder.Dispose();

        [Fact]
        public void SavedUserIsReadBackAfterTheDatabaseIsOpenedAgain()
        {
            var lastLogin = new DateTime(2024, 3, 5, 8, 30, 0);
            new UserAccess().SaveLocalUser(new UserInfo
            {
                userAccount = "t001", loginAccount = "teacher", userName = "Li", userPass = "p@ss",
                isParentOrgTypeDistrict = true, lastLogTime = lastLogin, IsRemeberPass = true,
                IsAutoLogin = false, PortalUrl = "http://127.0.0.1/portal/"
            });
            new UserAccess().SaveLocalUser(new UserInfo { userAccount = "gone", IsDeleted = true });

            Assert.True(SQLiteHelper.InitDB(dbPath, "1"));
            var user = Assert.Single(new UserAccess().GetLocalUserInfos());

            Assert.Equal("t001", user.userAccount);
            Assert.Equal("Li", user.userName);
            Assert.Equal("p@ss", user.userPass);
            Assert.NotEqual("p@ss", ObjectConvertHelper.GetString(SQLiteHelper.Query("SELECT UserPassword FROM T_USER WHERE UserAccoount='t001'").Tables[0].Rows[0][0]));
            Assert.True(user.isParentOrgTypeDistrict);
            Assert.True(user.IsRemeberPass);
            Assert.False(user.IsAutoLogin);
            Assert.Equal(lastLogin, user.lastLogTime);
            Assert.Equal("http://127.0.0.1/portal/", user.PortalUrl);
        }

        [Fact]
        public void OfflineQueueKeepsOneTaskPerKeyAndReadsBackInOrder()
        {
            var access = new BusinessAccess();
            SyncTask Task(string mode, string json, string user = "t001") => new SyncTask
            {
                ReqType = 1, ReqModeType = mode, BeforeSyncId = "p1", SubContentType = "20002",
                UserAccoount = user, ReqJson = json
            };

            var first = access.AddBusiness(Task("save", "{\"v\":1}"));
            var second = access.AddBusiness(Task("upload", "{\"v\":2}"));
            var other = access.AddBusiness(Task("save", "{\"v\":9}", "t002"));
            var replaced = access.AddBusiness(Task("save", "{\"v\":3}"));

            Assert.True(first > 0 && second > first && replaced > other);
            var queue = access.GetQueues("t001") as List<SyncTask>;
            Assert.Equal(new[] { second, replaced }, queue.Select(t => t.QueueNo));
            Assert.Equal(new[] { "{\"v\":2}", "{\"v\":3}" }, queue.Select(t => t.ReqJson));
            Assert.Equal(1, queue[0].ReqType);

            access.Delete(second);
            Assert.Equal(new[] { replaced }, access.GetQueues("t001").Select(t => t.QueueNo));
            Assert.Single(access.GetQueues("t002"));
        }

        [Fact]
        public void QueueFunctionInsertsTheTaskItIsGivenInSql()
        {
            var task = new SyncTask { ReqType = 1, ReqModeType = "save", UserAccoount = "t001", ReqJson = "{\"v\":1}" };
            var ds = SQLiteHelper.Query("SELECT ReplaceCondition(@in_Task)", new System.Data.SQLite.SQLiteParameter("@in_Task", task.ObjToJson()));

            var queued = Assert.Single(new BusinessAccess().GetQueues("t001"));
            Assert.Equal(queued.QueueNo, ObjectConvertHelper.GetLong(ds.Tables[0].Rows[0][0]));
            Assert.Equal("{\"v\":1}", queued.ReqJson);
        }

        [Fact]
        public void OlderCopyDoesNotOverwriteANewerCachedResource()
        {
            var access = new ResourceAccess();
            access.SaveResource(Resource("r1", "c1", "1", "new", "2024-05-02 10:00:00"), "t001", "getResourceList");
            access.SaveResource(Resource("r1", "c1", "1", "stale", "2024-05-01 10:00:00"), "t001", "getResourceList");
            Assert.Equal("new", access.GetResources("r1", "50001", "t001").Single().resourcesName);

            access.SaveResource(Resource("r1", "c1", "1", "newer", "2024-05-03 10:00:00"), "t001", "getResourceList");
            Assert.Equal("newer", access.GetResources("r1", "50001", "t001").Single().resourcesName);
        }

        [Fact]
        public void ResourceListFiltersByConditionAndShowsOnlyTheHighestVersionOfACode()
        {
            var access = new ResourceAccess();
            access.SaveResource(Resource("r1", "c1", "1", "O'Brien notes", "2024-05-01 10:00:00"), "t001", "getResourceList");
            access.SaveResource(Resource("r2", "c1", "2", "O'Brien notes", "2024-05-02 10:00:00"), "t001", "getResourceList");
            access.SaveResource(Resource("r3", "c3", "1", "Other notes", "2024-05-03 10:00:00"), "t001", "getResourceList");
            access.SaveResource(Resource("r4", "c4", "1", "O'Brien notes", "2024-05-03 10:00:00"), "t002", "getResourceList");

            var req = new GetResourceListReq
            {
                searchConditionList = new List<SearchCondition>
                {
                    new SearchCondition { key = "resourcesName", @operator = "FUZZY_MATCH", value = "O'Brien" }
                }
            };
            Assert.True(access.GetResourceList("t001", req, out GetResourceListResp resp, out string msg, false));

            var found = Assert.Single(resp.resourceList);
            Assert.Equal("r2", found.resourcesId);
            Assert.Equal("2", found.resourceVersion);
            Assert.Equal(1, resp.totalCount);
        }

        [Fact]
        public void PrepareLogPageReportsTheTotalOfAllMatchingLogs()
        {
            for (var i = 1; i <= 3; i++)
            {
                var log = new GetPreparelogDetailInfoResp
                {
                    prepareLogInfo = new PrepareLogInfo
                    {
                        preparelogId = "p" + i, preparelogName = "Lesson " + i, subContentType = "20002",
                        lastUpdateTime = "2024-05-0" + i + " 10:00:00"
                    }
                };
                log.jsonPath = Path.Combine(folder.Path, log.resourcesId + ".json");
                log.jsonPath.SaveObject(log);
                new ResourceAccess().SaveResource(log, "t001", "getPreparelogDetailInfo");
            }

            var req = new QueryPrepareLogListReq { pagination = new Pagination { pageNo = "1", numPerPage = "2" } };
            Assert.True(new PrepareLogAccess().QueryPrepareLogList("t001", req, out QueryPrepareLogListResp resp, out string msg));
            Assert.Equal(2, resp.prepareLogList.Count);
            Assert.Equal(3, resp.totalNum);

            // A request that gives only the page number keeps the default page size.
            req.pagination = new Pagination { pageNo = "1" };
            Assert.True(new PrepareLogAccess().QueryPrepareLogList("t001", req, out resp, out msg));
            Assert.Equal(3, resp.prepareLogList.Count);
        }

        private static resource Resource(string id, string code, string version, string name, string time) => new resource
        {
            resourcesId = id, resourceCode = code, resourceVersion = version, resourcesName = name,
            subContentType = "50001", lastUpdateTime = time, isCanQuery = true, format = "PDF"
        };
    }
}
