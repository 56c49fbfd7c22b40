using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.DBModel;
using Xunit;

namespace Norrarel.Tests
{
    // Static state shared by the gateway client and the upload queues: the gateway addresses, the
    // operator, the clock offset and the local store. Their test classes run one after another.
    [CollectionDefinition("Gateway")]
    public class GatewayCollection { }

    // The local SQLite store (030), emptied for the run: the program's own ConfigRelativePath setting
    // (App.config) puts data/codevision_newest.db under it.
    [Collection("Gateway")]
    public class AutomationStoreTests
    {
        /// <summary>
        /// Backslashes in the setting become the platform separator; GetFullPath resolves against
        /// the current directory.
        /// </summary>
        public static readonly string Folder = Path.GetFullPath(ConfigurationManager.AppSettings["ConfigRelativePath"].Replace('\\', Path.DirectorySeparatorChar));

        static AutomationStoreTests()
        {
            // The store opens once per process, from whichever test reaches it first (the monitor socket's
            // device status too): its rows are cleared rather than its folder removed from under it.
            SQLiteHelper.Init();
            // Only rows are deleted; every table keeps its schema, so tests see existing but empty
            // tables.
            foreach (System.Data.DataRow table in SQLiteHelper.QueryDataTable("select name from sqlite_master where type = 'table'").Rows)
            {
                SQLiteHelper.ExecuteNonQuery("delete from " + table[0]);
            }
        }

        /// <summary>
        /// A waiting row (Status 0); times use the same millisecond format as the store, so age
        /// comparisons on the text hold.
        /// </summary>
        public static ExpWayBillCheckModel Row(string waybillNo, int opCode, int executeSubject, DateTime created)
        {
            string time = created.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return new ExpWayBillCheckModel
            {
                Id = Guid.NewGuid().ToString(), WaybillNo = waybillNo, OpCode = opCode, Request = "{}", Status = 0, Response = "",
                ExecuteSubject = executeSubject, ModifyTime = time, CreateTime = time, DeviceType = "0", EXTEND1 = "0", EXTEND6 = "", protocolType = 0
            };
        }

        [Fact]
        public void TheStoreIsOneFileInTheDataFolderUnderTheRelativePath()
        {
            Assert.True(File.Exists(Path.Combine(Folder, "data", "codevision_newest.db")));
            Assert.Equal(1, SQLiteHelper.SearchResult("select count(*) from sqlite_master where name = 't_exp_waybill_check_9'"));
        }

        [Fact]
        public void ABagLabelPrintedOnceIsFoundAsPrinted()
        {
            // Ticks keep bag numbers distinct between tests of one run.
            string bagNo = "B" + DateTime.Now.Ticks;
            Assert.False(ExpWayBillCheckDAL.IsBagNoPrinted(bagNo));

            Assert.True(ExpWayBillCheckDAL.InsertBagPrintDetail(bagNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 1, 1, "虚拟包签打印成功"));

            Assert.True(ExpWayBillCheckDAL.IsBagNoPrinted(bagNo));
            // A quote in the number must come back as not printed rather than break the query
            // text.
            Assert.False(ExpWayBillCheckDAL.IsBagNoPrinted("O'" + bagNo));
        }

        [Fact]
        public void ABagPrintCountIsKeptOncePerOrgPackageAndProductType()
        {
            string org = "S" + DateTime.Now.Ticks;
            ExpBagPrintNumber Count(int n) => new ExpBagPrintNumber { UnbagOrgCode = org, UnbagOrgName = "上海", PackageName = "大包", PackageType = "1", ProductType = "P1", KeyData = "k", FirstCode = "9", PrintNum = n };

            // Same org, package and product type: the second count replaces the first, so 5 is
            // found, not 3 or 8.
            ExpWayBillCheckDAL.InsertBagPrintNumberRecord(new List<ExpBagPrintNumber> { Count(3) });
            ExpWayBillCheckDAL.InsertBagPrintNumberRecord(new List<ExpBagPrintNumber> { Count(5) });

            // The "none" org was never stored, so exactly one record comes back.
            var found = ExpWayBillCheckDAL.SearchBagPrintNumberRecord(new List<ExpBagPrintNumber> { Count(0), new ExpBagPrintNumber { UnbagOrgCode = "none", PackageType = "1", ProductType = "P1" } });
            Assert.Equal(5, Assert.Single(found).PrintNum);
        }

        [Fact]
        public void AWaitingCheckRowIsRetriedUntilItsStatusChanges()
        {
            // Ends in 7, so the row goes to t_exp_waybill_check_7, which QueryCompensate(7) reads.
            string waybillNo = DateTime.Now.Ticks + "7";
            // Ten minutes old: old enough to be retried, unlike young, made now.
            var row = Row(waybillNo, 171, 0, DateTime.Now.AddMinutes(-10));
            Assert.Equal(1, ExpWayBillCheckDAL.InsertExpWayBillCheck(row));
            // The same waybill and opCode again is refused with 0 rows.
            Assert.Equal(0, ExpWayBillCheckDAL.InsertExpWayBillCheck(Row(waybillNo, 171, 0, DateTime.Now)));
            var young = Row(DateTime.Now.Ticks + "7", 171, 0, DateTime.Now);
            ExpWayBillCheckDAL.InsertExpWayBillCheck(young);

            var waiting = ExpWayBillCheckDAL.QueryCompensate(7);
            Assert.Contains(waiting, r => r.Id == row.Id);
            Assert.DoesNotContain(waiting, r => r.Id == young.Id);

            // Any status other than 0 takes the row out of the retry list.
            row.Status = 1;
            row.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            Assert.Equal(1, ExpWayBillCheckDAL.UpdateExpWayBillCheck(row));
            Assert.DoesNotContain(ExpWayBillCheckDAL.QueryCompensate(7), r => r.Id == row.Id);
        }

        [Fact]
        public void EachCheckRowOfAWaybillCountsItsOwnRetries()
        {
            // Ends in 3, so both rows sit in t_exp_waybill_check_3.
            string waybillNo = DateTime.Now.Ticks + "3";
            var loading = Row(waybillNo, 171, 0, DateTime.Now);
            var unloading = Row(waybillNo, 172, 0, DateTime.Now);
            Assert.Equal(1, ExpWayBillCheckDAL.InsertExpWayBillCheck(loading));
            Assert.Equal(1, ExpWayBillCheckDAL.InsertExpWayBillCheck(unloading));

            for (int i = 0; i < 3; i++)
            {
                // Each update adds one to that row's retryCount: three updates give 3, while the
                // loading row stays 0.
                Assert.Equal(1, ExpWayBillCheckDAL.UpdateExpWayBillCheck(unloading));
            }

            string retries = "select retryCount from t_exp_waybill_check_3 where Id = '{0}'";
            Assert.Equal(3, SQLiteHelper.SearchResult(string.Format(retries, unloading.Id)));
            Assert.Equal(0, SQLiteHelper.SearchResult(string.Format(retries, loading.Id)));
        }

        [Fact]
        public void ADeviceStatusWaitsForUploadUntilMarkedSent()
        {
            // Rows are found by SaveTime below; a year back keeps this one apart from statuses
            // stored now.
            string saveTime = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd HH:mm:ss");
            Assert.Equal(1, ExpWayBillCheckDAL.InsertDeviceStatusData(new ExpDeviceStatusModel { Id = Guid.NewGuid().ToString(), SaveTime = saveTime, Status = 1, Request = "{}", Response = "" }));
            Assert.Contains(ExpWayBillCheckDAL.QueryCompensateForDeviceStatus(), r => r.SaveTime == saveTime);

            // "0" marks the status sent, so it leaves the upload list.
            ExpWayBillCheckDAL.UpdateDeviceStatusStatus("0", saveTime);

            Assert.DoesNotContain(ExpWayBillCheckDAL.QueryCompensateForDeviceStatus(), r => r.SaveTime == saveTime);
        }
    }
}
